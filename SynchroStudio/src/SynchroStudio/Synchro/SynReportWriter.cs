/*
 * Fills the shared report image with the column layout for one node's report. Each AddCol call
 * adds one column, keyed by node id, an approach slot, a movement direction and a phase number,
 * where 0 means no phase. The column counter is reset first. Option-driven columns come from the
 * option set, and then every report type whose test matches appends its own columns in a fixed
 * order. The columns therefore always come out in the same order: approach slots in the order
 * ReportColumnApproachId gives, and the directions of each slot in enum order.
 */
using System.Collections.Generic;
using System.IO;
using System.Printing;
using SynchroStudioCore;
using SynchroStudioCore.Common.ComponentsApp;
using SynchroStudioCore.Common.SynchroModels;
using SynchroStudioCore.Common.SupportClasses;
using Synchro.ReportPackage;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Printing;
using SynchroStudio.Printing.Reports;
using SynchroStudio.Synchro;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Synchro;
using static SynchroStudioCore.Common.SupportClasses.GLobal;
using static SynchroStudioCore.Common.SupportClasses.SupportClassesUnit;
using static SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;
using static SynchroStudioCore.Common.SupportClasses.EnumUnit;
using static SynchroStudio.Synchro.ProjReportUnit;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows;
using DevExpress.Xpf.Printing;
using SynchroStudio.Common.Printing;
using Path = SynchroStudioCore.Common.SupportClasses.Path;
using SynchroStudioCore.Models.Reports;
using SynchroStudioCore.Models.Reports.Enums;
using Synchro.TableSort;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Printing.Core.MemoryMappedFile;
using SynchroStudio.Printing.Synchro;
using SynchroStudioCore.Models.V12.SimulationGUI;
using SynchroStudioCore.Models.V12.Timing;
using SynchroStudio.Properties;
using SynchroStudioCore.Printing;
using System.Xaml;
using System.Windows.Xps.Packaging;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : Interfaces.ISynReportWriter
    {
        /// <summary>
        /// The intOpts branches and the rpt blocks are independent, so one call can add columns
        /// from both. Approach slots are visited through ReportColumnApproachId(1..9) and never in
        /// raw id order, so the column order follows that mapping. An empty intOpts skips the
        /// option branches entirely and leaves only the report-type blocks.
        /// </summary>
        private void DoReportSetupColumns(SubReportType rpt, SetOf<TReportOptionsEnum> intOpts, CoreNode node)
        {
            // ResultA counts the two passes of the FirstCycle branch. JJ is the column position
            // and i is the approach id it maps to.
            int ResultA, i, JJ;
            // TimePlanPhasePrinted holds the phase tagged on the column being added. ColNum is the
            // number of adjacent nodes, and VolMax is only a phase index in the time-plan sweep.
            int TimePlanPhasePrinted, VolMax, ColNum;
            SynLaneGroup LG;
            // Passed by ref to AssignedLeftVolumeProportion in the OffsetWiz block, so whatever
            // that call stores there carries over between lane groups.
            SynLaneGroup AssignLG = null;
            CoreTimePlan TP;

            bool DoPrint;
            DirectionEnum TestDir;

            // Indexed directly by phase id 1..32, so slot 0 is unused. It records which phases
            // were already attached to a lane-group column, so that the later time-plan sweep adds
            // only the phases that are left.
            bool[] CyclePhasePrinted = new bool[33];

            // The column count must start at zero, because every AddCol below appends to the same
            // image.
            FReportImage.mReportImageColNum = 0;

            // The time plan is read here from the node passed in. It is used by the phase sweep
            // and by the TPCycles block.
            TP = node.GetTimePlan();

            ColNum = 0;
            TimePlanPhasePrinted = 1;

            // Every phase begins as unclaimed, so the sweep that follows sees only claims made in
            // this call.
            for (i = 1; i <= 32; i++)
            {
                CyclePhasePrinted[i] = false;
            }

            // Counts the legs that have a neighbour among raw ids 1..9. For example, a node with
            // neighbours on ids 1, 3, 5, 7 and 8 gives ColNum = 5, which later switches the
            // full-volume rule into its stricter form.
            for (JJ = 1; JJ <= 9; JJ++)
            {
                if (node.GetAdjacentNodeId(JJ) > 0)
                {
                    ColNum += 1;
                }
            }

            // This branch is taken only when the option set is exactly {FirstCycle}. A set that
            // holds FirstCycle together with other options goes to the general branch instead.
            if ((intOpts == new SetOf<TReportOptionsEnum>(TReportOptionsEnum.FirstCycle)))
            {
                // Two passes. The first uses the given node; the second uses its diamond partner,
                // so columns for both nodes go into one image.
                for (ResultA = 0; ResultA <= 1; ResultA++)
                {
                    if (ResultA == 1)
                    {
                        // The cast requires node to be a CoreIntersection. The reassignment is not
                        // undone, so every report-type block further down works on the partner
                        // node.
                        node = FReportWriterNet.NetNode(((CoreIntersection)node).ICUDiamondI);
                    }

                    for (JJ = 1; JJ <= 9; JJ++)
                    {
                        i = ReportColumnApproachId(JJ);

                        // This test uses a nonzero id, whereas the other loops require a positive
                        // one.
                        if (node.GetAdjacentNodeId(i) != 0)
                        {
                            // Only the Right..Inbound range of directions is tried here, and none
                            // of these columns carries a phase.
                            for (TestDir = DirectionEnum.Right; TestDir <= DirectionEnum.Inbound; TestDir++)
                            {
                                LG = (SynLaneGroup)node.GetLG(i, TestDir);

                                if (LG != null)
                                {
                                    DoPrint = false;

                                    // A lane group gets a column only if it has lanes or volume,
                                    // so empty groups are left out of the first-cycle layout.
                                    if (LG.mLaneGroupLanesNumber > 0 || LG.laneGroupScenario.mLaneGroupVolume > 0)
                                    {
                                        DoPrint = true;
                                    }
                                    if (DoPrint)
                                    {
                                        FReportImage.AddCol(node.mNodeId, i, TestDir, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if ((intOpts != new SetOf<TReportOptionsEnum>()))
            {
                // General option path. For each leg with a neighbour, every direction from Through
                // to ThroughL is tested, and a column is added when any one of the rules below
                // sets DoPrint.
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.GetAdjacentNodeId(i) > 0)
                    {
                        for (TestDir = DirectionEnum.Through; TestDir <= DirectionEnum.ThroughL; TestDir++)
                        {
                            LG = (SynLaneGroup)node.GetLG(i, TestDir);

                            // DoPrint is reset for each direction, so one direction's decision
                            // never carries over to the next.
                            DoPrint = false;

                            // When the print context is a file, the Right..Inbound directions
                            // always get a column, even when no lane group exists. This keeps the
                            // number of file columns steady.
                            if (FPrintContext is TFileContext && TestDir >= DirectionEnum.Right && TestDir <= DirectionEnum.Inbound)
                            {
                                DoPrint = true;
                            }

                            // Without a lane group none of the other rules can be checked, so only
                            // the file-context default can add a column. That column carries phase
                            // 0.
                            if (LG == null)
                            {
                                if (DoPrint)
                                {
                                    FReportImage.AddCol(node.mNodeId, i, TestDir, 0);
                                }
                            }
                            else
                            {
                                // Operational options such as volume, saturation, queue, delay and
                                // level of service require a total volume above zero.
                                if ((intOpts * new SetOf<TReportOptionsEnum>(TReportOptionsEnum.Volume,
                                                TReportOptionsEnum.Saturation, TReportOptionsEnum.Queue,
                                                TReportOptionsEnum.StoppedDelay, TReportOptionsEnum.TotalDelay,
                                                TReportOptionsEnum.LevelOfService, TReportOptionsEnum.Delay))
                                        != new SetOf<TReportOptionsEnum>()
                                        && LG.laneGroupScenario.mLGTotalVolume > 0)
                                {
                                    DoPrint = true;
                                }
                                // For geometry and full-volume options the rule depends on the
                                // number of legs. With more than four legs only groups that have
                                // lanes or volume qualify. With four or fewer, Right..Inbound
                                // directions qualify regardless, and other directions need lanes
                                // or volume.
                                if ((intOpts * new SetOf<TReportOptionsEnum>(TReportOptionsEnum.FullVolume,
                                                TReportOptionsEnum.SoloProtected, TReportOptionsEnum.DoubleProtected,
                                                TReportOptionsEnum.FullVolumeNE, TReportOptionsEnum.FullVolumeNW,
                                                TReportOptionsEnum.LaneGroupGeometryOnly))
                                        != new SetOf<TReportOptionsEnum>())
                                {
                                    // For example, with ColNum = 5 an empty Right group is
                                    // skipped. With ColNum = 4 the same group still gets a column.
                                    if (ColNum > 4)
                                    {
                                        if (LG.mLaneGroupLanesNumber > 0 || LG.laneGroupScenario.mLaneGroupVolume > 0)
                                        {
                                            DoPrint = true;
                                        }
                                    }
                                    else if ((TestDir >= DirectionEnum.Right && TestDir <= DirectionEnum.Inbound)
                                        || LG.mLaneGroupLanesNumber > 0 || LG.laneGroupScenario.mLaneGroupVolume > 0)
                                    {
                                        DoPrint = true;
                                    }
                                }
                                // A direction up to Right with volume that IsPermMovement reports
                                // as permitted also gets a column under the volume, LOS, delay or
                                // geometry options.
                                if ((intOpts * new SetOf<TReportOptionsEnum>(TReportOptionsEnum.Volume,
                                                TReportOptionsEnum.LevelOfService, TReportOptionsEnum.Delay,
                                                TReportOptionsEnum.LaneGroupGeometryOnly))
                                        != new SetOf<TReportOptionsEnum>()
                                        && TestDir <= DirectionEnum.Right
                                        && LG.laneGroupScenario.mLaneGroupVolume > 0
                                        && LG.IsPermMovement())
                                {
                                    DoPrint = true;
                                }
                                if (DoPrint)
                                {
                                    // Columns that are not tied to a single phase carry 0. Only
                                    // signals can set a phase here.
                                    TimePlanPhasePrinted = 0;
                                    if (node is CoreSignal)
                                    {
                                        // A nonzero first protected phase decides the outcome by
                                        // itself. The permitted phase is looked at only when the
                                        // protected slot is 0.
                                        if (LG.PhaseId(SIM_ProtPermPhaseType.protected_phase, 0) != 0)
                                        {
                                            // A phase is attached only when it is the sole phase
                                            // of its kind, that is, a positive first id with a
                                            // second slot of 0. For example, protected {2, 0} tags
                                            // the column with phase 2, while protected {2, 6}
                                            // leaves the tag at 0.
                                            if (LG.PhaseId(SIM_ProtPermPhaseType.protected_phase, 0) > 0
                                                && LG.laneGroupScenario.mControlPhaseIds[(int)SIM_ProtPermPhaseType.protected_phase, 1] == 0)
                                            {
                                                TimePlanPhasePrinted = LG.PhaseId(SIM_ProtPermPhaseType.protected_phase, 0);
                                                CyclePhasePrinted[TimePlanPhasePrinted] = true;
                                            }
                                        }
                                        else if (LG.PhaseId(SIM_ProtPermPhaseType.permitted_phase, 0) > 0
                                            && LG.laneGroupScenario.mControlPhaseIds[(int)SIM_ProtPermPhaseType.permitted_phase, 1] == 0)
                                        {
                                            // The same single-phase rule, applied to the permitted
                                            // phase.
                                            TimePlanPhasePrinted = LG.PhaseId(SIM_ProtPermPhaseType.permitted_phase, 0);
                                            CyclePhasePrinted[LG.PhaseId(SIM_ProtPermPhaseType.permitted_phase, 0)] = true;
                                        }
                                    }
                                    // The phase tag is passed with the column, and the phase is
                                    // also marked in CyclePhasePrinted so the sweep below does not
                                    // repeat it.
                                    FReportImage.AddCol(node.mNodeId, i, TestDir, TimePlanPhasePrinted);
                                }
                            }
                        }
                    }
                    else if (FPrintContext is TFileContext && JJ <= 4)
                    {
                        // A leg with no neighbour in one of the first four positions still gets
                        // Right..Inbound placeholder columns when writing to a file.
                        for (TestDir = DirectionEnum.Right; TestDir <= DirectionEnum.Inbound; TestDir++)
                        {
                            FReportImage.AddCol(node.mNodeId, i, TestDir, 0);
                        }
                    }
                }

                // The leftover-phase sweep runs only for signals under the volume, LOS, delay or
                // geometry options. It must follow the lane-group loop, because it reads the
                // claims made there.
                if ((intOpts * new SetOf<TReportOptionsEnum>(TReportOptionsEnum.Volume, TReportOptionsEnum.LevelOfService,
                     TReportOptionsEnum.Delay, TReportOptionsEnum.LaneGroupGeometryOnly)) != new SetOf<TReportOptionsEnum>()
                    && node is CoreSignal)
                {
                    // For example, if the plan holds phases 2, 4, 6 and 8 and lane groups claimed
                    // 2 and 6, then only 4 and 8 get extra columns here.
                    for (VolMax = 1; VolMax <= 32; VolMax++)
                    {
                        if (TP.timePlanScenario.mTimePlanPhases[VolMax] != null
                            && !CyclePhasePrinted[VolMax])
                        {
                            // Approach slot 10 and direction Left mark a column that stands for a
                            // phase rather than a movement. The phase number is passed as the tag.
                            FReportImage.AddCol(node.mNodeId, 10, DirectionEnum.Left, VolMax);
                        }
                    }
                }
            }

            // This and every block below are tested against rpt on their own, after the option
            // columns. A matching block appends to whatever the options already added.
            if (rpt == SubReportType.OffsetWiz)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.GetAdjacentNodeId(i) > 0)
                    {
                        for (TestDir = DirectionEnum.Through; TestDir <= DirectionEnum.ThroughL; TestDir++)
                        {
                            LG = (SynLaneGroup)node.GetLG(i, TestDir);

                            // Only permitted movements with nonzero total volume count, and a
                            // missing lane group is skipped.
                            if (LG != null
                                && LG.laneGroupScenario.mLGTotalVolume != 0
                                && LG.IsPermMovement())
                            {
                                // A direction up to Right always qualifies. Any other direction
                                // qualifies only when AssignedLeftVolumeProportion returns a
                                // positive value.
                                if (TestDir <= DirectionEnum.Right
                                    || LG.AssignedLeftVolumeProportion(ref AssignLG) > 0)
                                {
                                    FReportImage.AddCol(node.mNodeId, i, TestDir, 0);
                                }
                            }
                        }
                    }
                }
            }

            // These report types list one Outbound column per leg. A leg is listed only when it
            // has a neighbour and a positive exit volume from ApproachExitVolume(true).
            if (rpt == SubReportType.TPane || rpt == SubReportType.TripGenHist || rpt == SubReportType.OPWiz
                || rpt == SubReportType.OpPane || rpt == SubReportType.IntWiz)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.GetAdjacentNodeId(i) > 0 && node.mApproachs[i].ApproachExitVolume(true) > 0)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                    }
                }
            }

            // Each phase 1..32 that GetCPhaseObject finds gives one column. The phase number is
            // used both as the approach slot and as the phase tag.
            if (rpt == SubReportType.TPCycles)
            {
                for (JJ = 1; JJ <= 32; JJ++)
                {
                    if (TP.GetCPhaseObject(JJ) != null)
                    {
                        FReportImage.AddCol(node.mNodeId, JJ, DirectionEnum.Left, JJ);
                    }
                }
            }

            // Every existing approach gets the same three columns, Right, Outbound and Inbound,
            // whether or not those lane groups exist.
            if (rpt == SubReportType.PedWalkYou)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Right, 0);
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Inbound, 0);
                    }
                }
            }

            // Only Outbound columns, one for each approach object that exists. Unlike the TPane
            // group, no neighbour or volume check is made.
            if (rpt == SubReportType.VPhReq || rpt == SubReportType.VPhSum)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                    }
                }
            }

            // A Through lane group gets a column only if it is shared by settings, has volume or
            // has lanes. Right, Outbound and Inbound get a column whenever the lane group exists.
            if (rpt == SubReportType.PPhReq || rpt == SubReportType.PPhSum)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        if (node.GetLG(i, DirectionEnum.Through) != null)
                        {
                            if (((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).mIsSharedBySettings
                                || ((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).laneGroupScenario.mLaneGroupVolume > 0
                                || ((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).mLaneGroupLanesNumber > 0)
                            {
                                FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Through, 0);
                            }
                        }
                        if (node.GetLG(i, DirectionEnum.Right) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Right, 0);
                        }
                        if (node.GetLG(i, DirectionEnum.Outbound) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                        }
                        if (node.GetLG(i, DirectionEnum.Inbound) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Inbound, 0);
                        }
                    }
                }
            }

            // One Outbound column for each approach object that exists.
            if (rpt == SubReportType.NoVissim)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                    }
                }
            }

            // The same three-column layout as PedWalkYou.
            if (rpt == SubReportType.Detector)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Right, 0);
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Inbound, 0);
                    }
                }
            }

            // One Outbound column for each approach object that exists.
            if (rpt == SubReportType.DTyPermV1 || rpt == SubReportType.DTyPermV2)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                    }
                }
            }

            // Uses the same Through-filter rule as the PPhReq and PPhSum block.
            if (rpt == SubReportType.DTyPermLead || rpt == SubReportType.DTyPermLag)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        if (node.GetLG(i, DirectionEnum.Through) != null)
                        {
                            if (((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).mIsSharedBySettings
                                || ((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).laneGroupScenario.mLaneGroupVolume > 0
                                || ((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).mLaneGroupLanesNumber > 0)
                            {
                                FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Through, 0);
                            }
                        }
                        if (node.GetLG(i, DirectionEnum.Right) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Right, 0);
                        }
                        if (node.GetLG(i, DirectionEnum.Outbound) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                        }
                        if (node.GetLG(i, DirectionEnum.Inbound) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Inbound, 0);
                        }
                    }
                }
            }

            // One Outbound column for each approach object that exists.
            if (rpt == SubReportType.DTProdDetector)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);
                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                    }
                }
            }

            // The same three-column layout as PedWalkYou and Detector.
            if (rpt == SubReportType.PedWalkTrad)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Right, 0);
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Inbound, 0);
                    }
                }
            }

            // One Outbound column for each approach object that exists.
            if (rpt == SubReportType.Compliance || rpt == SubReportType.ComplianceDet)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                    }
                }
            }

            // Uses the same Through-filter rule as the PPhReq and DTyPermLead blocks.
            if (rpt == SubReportType.DTDetectors || rpt == SubReportType.Detector2)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        if (node.GetLG(i, DirectionEnum.Through) != null)
                        {
                            if (((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).mIsSharedBySettings
                                || ((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).laneGroupScenario.mLaneGroupVolume > 0
                                || ((SynLaneGroup)node.GetLG(i, DirectionEnum.Through)).mLaneGroupLanesNumber > 0)
                            {
                                FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Through, 0);
                            }
                        }
                        if (node.GetLG(i, DirectionEnum.Right) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Right, 0);
                        }
                        if (node.GetLG(i, DirectionEnum.Outbound) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                        }
                        if (node.GetLG(i, DirectionEnum.Inbound) != null)
                        {
                            FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Inbound, 0);
                        }
                    }
                }
            }

            // One Outbound column for each approach object that exists. This is the last block, so
            // its columns come after all the others in the image.
            if (rpt == SubReportType.ComplianceSum)
            {
                for (JJ = 1; JJ <= 9; JJ++)
                {
                    i = ReportColumnApproachId(JJ);

                    if (node.mApproachs[i] != null)
                    {
                        FReportImage.AddCol(node.mNodeId, i, DirectionEnum.Outbound, 0);
                    }
                }
            }
        }
    }
}
