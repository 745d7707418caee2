/*
 * Builds parts of traffic network reports. Some helpers decide which optional rows and footnotes
 * apply to a node or signal, and writers append cells to the shared FReportImage.
 * DoFindRelevantRows walks a node's time plan phases, approaches and lane groups, and collects
 * flags by comparing their values with the network defaults held by FReportWriterNet. DoAddMOEData
 * opens a new column in FReportImage on each call and appends one cell per row that the report
 * settings include. DoGetOffsetString formats a time plan's offset line, and DoAddNotes writes a
 * node's description as rows. The three HCM note checks share one shape and differ only in which
 * edition's fields they read.
 */
using System;
using System.Windows.Media;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Stream;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Models.Synchro.Enums;
using SynchroStudioCore.Models.V12.Enums;
using SynchroStudioCore.Synchro.Models.Reports;
using SynchroStudioCore.Exceptions;
using SynchroStudioCore.Models.Synchro.Constants;
using SynchroStudioCore.Models.Synchro.Helpers;
using SynchroStudioCore.Models.V12.TransferObjects;
using SynchroStudioCore.Models.Graphics;
using SynchroStudioCore.Models.Graphics.Utility;
using SynchroStudio.Synchro.CoreWrappers.Models;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Coordinates;
using SynchroStudioCore.Common.Helpers;
using SynchroStudioCore.Models.Synchro.Enums.V12;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Common;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        #region fields
        #region report data
        internal int FDataRows;
        internal SetOf<TFootNotesEnum> FFootNotes;
        internal bool FIsPreview;
        internal int FNumScenarios;
        /// <summary>
        /// Target of all rows added below. DoAddMOEData starts a new column on it with each call,
        /// while DoAddNotes appends to whatever column is current.
        /// </summary>
        internal TSReportImage FReportImage;
        internal int FReportPreviewPage;
        /// <summary>
        /// Must be assigned before DoFindRelevantRows or DoAddMOEData run. Both dereference it
        /// directly to read its heavy-vehicle, speed and lane-width defaults and its mIsMetric
        /// flag.
        /// </summary>
        internal SynNetwork FReportWriterNet;
        internal bool FStatsAvail;
        private bool _previewAllPages;
        public TPrintContext FPrintContext;

        #endregion fields
        #endregion

        /// <summary>
        /// Readable by callers but assignable only from inside this class.
        /// </summary>
        public bool PreviewAllPages { get; private set; }
        public Func<DrawingContext> PreviewGetNextPageCallback { get; private set; }

        #region methods
        /// <summary>
        /// Returns true when any of these holds: a user-approved adjustment flag on the signal's
        /// node scenario is set, SynConstants reports the HCM2010 clearance times as changed, or an
        /// existing approach has its thru-on-shared flag set. A null signal yields false. Every
        /// check runs even after one has set nfgd, so the value returned equals the OR of all of
        /// them.
        /// </summary>
        private bool DoAreAnyNotesApplicableToSignalHCM2010Report(SynSignal isig)
        {
            bool nfgd = false;
            if (isig == null) return nfgd;
            if (isig.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                nfgd = true;
            if (isig.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
                nfgd = true;
            if (isig.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
                nfgd = true;
            if (isig.nodeScenario.mHCM2010UserApprovedIgnoreUTurns)
                nfgd = true;
            if (SynConstants.DoHCM2010IsClearanceTimesChanged(isig.mHCM2010))
                nfgd = true;
            if (isig.nodeScenario.mHCM2010UserApprovedOverlapModification)
                nfgd = true;
            // Approach slots are read from index 1 through 9, so slot 0 is never examined, and
            // null slots are skipped.
            for (int i = 1; i <= 9; i++)
            {
                if (isig.mApproachs[i] != null && isig.mApproachs[i].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
                    nfgd = true;
            }
            return nfgd;
        }

        /// <summary>
        /// Runs the same checks as the HCM2010 version, but reads the HCM6th fields and clearance
        /// test. When a condition is added to one edition, the three methods drift apart unless it
        /// is added to all of them.
        /// </summary>
        private bool DoAreAnyNotesApplicableToSignalHCM6thReport(SynSignal isig)
        {
            bool nfgd = false;
            if (isig == null) return nfgd;
            if (isig.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                nfgd = true;
            if (isig.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
                nfgd = true;
            if (isig.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
                nfgd = true;
            if (isig.nodeScenario.mHCM6thUserApprovedIgnoreUTurns)
                nfgd = true;
            if (SynConstants.DoHCM6thIsClearanceTimesChanged(isig.mHCM6th))
                nfgd = true;
            if (isig.nodeScenario.mHCM6thUserApprovedOverlapModification)
                nfgd = true;
            for (int i = 1; i <= 9; i++)
            {
                if (isig.mApproachs[i] != null && isig.mApproachs[i].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
                    nfgd = true;
            }
            return nfgd;
        }

        /// <summary>
        /// Runs the same checks again, this time against the HCM7th fields and clearance test; a
        /// null signal still returns false.
        /// </summary>
        private bool DoAreAnyNotesApplicableToSignalHCM7thReport(SynSignal isig)
        {
            bool nfgd = false;
            if (isig == null) return nfgd;
            if (isig.nodeScenario.mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
                nfgd = true;
            if (isig.nodeScenario.mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser)
                nfgd = true;
            if (isig.nodeScenario.mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected)
                nfgd = true;
            if (isig.nodeScenario.mHCM7thUserApprovedIgnoreUTurns)
                nfgd = true;
            if (SynConstants.DoHCM7thIsClearanceTimesChanged(isig.mHCM7th))
                nfgd = true;
            if (isig.nodeScenario.mHCM7thUserApprovedOverlapModification)
                nfgd = true;
            for (int i = 1; i <= 9; i++)
            {
                if (isig.mApproachs[i] != null && isig.mApproachs[i].approachScenario.mHCM7thFlagUserApprovedThruOnSharedLR)
                    nfgd = true;
            }
            return nfgd;
        }
        /// <summary>
        /// Collects the optional row flags that have content for this node. It starts from the
        /// default set and compares phase, approach and lane-group values with the defaults in
        /// FReportWriterNet.
        /// </summary>
        private SetOf<TRowSkipOptionsEnum> DoFindRelevantRows(CoreNode @int)
        {
            SetOf<TRowSkipOptionsEnum> dof = default;
            SynchroStudioCore.Common.SupportClasses.DirectionEnum dir = default;
            int i = 0;
            CoreLaneGroup lg = null;
            CoreApproach ap = null;
            CoreTimePlan tp;
            CorePhase ph;
            int j = 0;

            dof = default;
            // Signal and phase flags apply only to signals; other nodes go straight to the
            // approach loop. This block must stay ahead of that loop, because the detector flags
            // there are added only once SIG is already in the set.
            if (@int is CoreSignal)
            {
                tp = @int.GetTimePlan();
                // Any control type other than tpcPretimedNoCoord marks the signal rows as
                // relevant.
                if (tp.timePlanScenario.mTimePlanControlType != TimePlanControlTypeEnum.tpcPretimedNoCoord)
                {
                    dof.Include(TRowSkipOptionsEnum.SIG);
                }
                // Phase numbers 1 to 32 are probed, and phases that come back null are skipped.
                for (j = 1; j <= 32; j++)
                {
                    ph = tp.GetCPhaseObject(j);
                    if (ph != null)
                    {
                        if (ph.mIsPedestrianPhase)
                            dof.Include(TRowSkipOptionsEnum.PED);
                        // REDUCE is flagged when a phase has any reduction time at all; for
                        // example, 0 before reducing plus 5 to reduce gives 5 > 0.
                        if (ph.mTimeBeforeReduce + ph.mTimeToReduce > 0)
                            dof.Include(TRowSkipOptionsEnum.REDUCE);
                    }
                }
            }
            for (i = 1; i <= 9; i++)
            {
                ap = @int.GetApproach(i);
                if (ap != null)
                {
                    if (ap.mGrade != 0)
                        dof.Include(TRowSkipOptionsEnum.GRADE);
                    // STOR is flagged if either of the two storage lengths is positive, and both
                    // checks add the same flag.
                    if (ap.mStorageLength[0] > 0)
                        dof.Include(TRowSkipOptionsEnum.STOR);
                    if (ap.mStorageLength[1] > 0)
                        dof.Include(TRowSkipOptionsEnum.STOR);
                    if (ap.approachScenario.PercMidBlock > 0)
                        dof.Include(TRowSkipOptionsEnum.PMID);
                    // Walks the directions by incrementing the enum from Left to Right. This
                    // relies on the enum's numeric order, with Thru used below as the point that
                    // splits the two turning sides.
                    for (dir = SynchroStudioCore.Common.SupportClasses.DirectionEnum.Left; dir <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.Right; dir = dir + 1)
                    {
                        lg = ap.lngrps[(int)dir];
                        if (lg != null)
                        {
                            if (lg.laneGroupScenario.mIsParking)
                                dof.Include(TRowSkipOptionsEnum.PARK);
                            // Conflicting pedestrians count only for the turning lane groups; the
                            // Thru group is excluded.
                            if (dir != SynchroStudioCore.Common.SupportClasses.DirectionEnum.Thru &&
                                lg.laneGroupScenario.mLaneGroupConflictPeds > 0)
                                dof.Include(TRowSkipOptionsEnum.PeDs);
                            if (lg.laneGroupScenario.mHeavyVehicles !=
                                FReportWriterNet.networkScenario.DefHV)
                                dof.Include(TRowSkipOptionsEnum.HV);
                            if (lg.laneGroupScenario.mBusStops > 0)
                                dof.Include(TRowSkipOptionsEnum.Bus);
                            if (lg.laneGroupScenario.mLGConflictingBicycles > 0)
                                dof.Include(TRowSkipOptionsEnum.BICYCLES);
                            // Turn speed is checked against a different default per side. Groups
                            // before Thru are compared with defSpeed[3], groups after Thru with
                            // defSpeed[5], and Thru itself never sets TSP.
                            if (dir < SynchroStudioCore.Common.SupportClasses.DirectionEnum.Thru &&
                                lg.laneGroupScenario.mTurnSpeed !=
                                FReportWriterNet.networkScenario.defSpeed[3])
                                dof.Include(TRowSkipOptionsEnum.TSP);
                            if (dir > SynchroStudioCore.Common.SupportClasses.DirectionEnum.Thru &&
                                lg.laneGroupScenario.mTurnSpeed !=
                                FReportWriterNet.networkScenario.defSpeed[5])
                                dof.Include(TRowSkipOptionsEnum.TSP);
                            // GROWTH is set by any growth factor other than 100, such as 105 or
                            // 95.
                            if (lg.laneGroupScenario.growthFactor != 100)
                                dof.Include(TRowSkipOptionsEnum.GROWTH);
                            // LATPOS is set whenever a lane group's width differs from the
                            // network's DefWidth.
                            if (lg.mLaneWidth != FReportWriterNet.DefWidth)
                                dof.Include(TRowSkipOptionsEnum.LATPOS);
                            // Detector flags need both a phaseable direction and SIG, and SIG can
                            // only be present for a signal whose plan is not tpcPretimedNoCoord.
                            // The flags are cumulative: mDetectsNumber 3 adds DECT1, DECT2 and
                            // DECT3, and a count above 5 still stops at DECT5.
                            if ((ap.IsPhaseable(dir)) &&
                                    dof.Contains(TRowSkipOptionsEnum.SIG))
                            {
                                if (lg.mDetectsNumber >= 1)
                                    dof.Include(TRowSkipOptionsEnum.DECT1);
                                if (lg.mDetectsNumber >= 2)
                                    dof.Include(TRowSkipOptionsEnum.DECT2);
                                if (lg.mDetectsNumber >= 3)
                                    dof.Include(TRowSkipOptionsEnum.DECT3);
                                if (lg.mDetectsNumber >= 4)
                                    dof.Include(TRowSkipOptionsEnum.DECT4);
                                if (lg.mDetectsNumber >= 5)
                                    dof.Include(TRowSkipOptionsEnum.DECT5);
                            }
                        }
                    }
                }
            }
            return dof;
        }
        /// <summary>
        /// Builds a one-line offset description from the time plan. It gives the offset and its
        /// share of the cycle, then optionally the reference phase or phase pair, then optionally
        /// the reference position text, and ends with a master tag when the plan's first node is
        /// master.
        /// </summary>
        private string DoGetOffsetString(SynTimePlan tp, bool includeReferencePhase, bool includeReferenceTo)
        {
            _ = string.Empty;
            int capo = 0;
            int i_ph = 0;
            int wp = 0;
            string PString = string.Empty;

            capo = tp.GetTimePlanOffset();
            // The percentage is MulDiv(capo, 100, mTimePlanCycle); for example, capo 30 with a
            // cycle of 120 gives 30 * 100 / 120 = 25.
            PString = "Offset: " + GrapHelpUnitUnit.formatDec10(capo) + " (" + GrapHelpUnitUnit.dStr(DelphiFunctions.MulDiv(capo, 100, (int)tp.timePlanScenario.mTimePlanCycle)) + "%)";
            wp = tp.GetRefPhaseOld();
            // i_ph starts at 0 before PhaseStr receives it by reference.
            i_ph = 0;
            if (includeReferencePhase)
            {
                PString += ", Referenced to phase ";
                // A value of 32 or more is read as two phase numbers packed as first * 100 +
                // second. For example, wp 206 prints "2:" with PhaseStr(2), then " and ", then
                // "6:" with PhaseStr(6).
                if (wp >= 32)
                {
                    PString = PString + GrapHelpUnitUnit.dStr(wp / 100) + ":" + tp.PhaseStr(wp / 100, ref i_ph) + " and " + GrapHelpUnitUnit.dStr(wp % 100) + ":" + tp.PhaseStr(wp % 100, ref i_ph);
                }
                else
                {
                    PString = PString + GrapHelpUnitUnit.dStr(wp) + ":" + tp.PhaseStr(wp, ref i_ph);
                }
            }
            if (includeReferenceTo)
            {
                // refPosType is indexed by the numeric value of RefPos, so the table needs an
                // entry for every RefPos value.
                PString = PString + ", " + SynConstants.refPosType[(int)tp.timePlanScenario.RefPos];
            }
            if (tp.mFirstNodeIsMaster)
            {
                PString += ", Master Intersection";
            }
            return PString;
        }
        /// <summary>
        /// Appends one column to FReportImage for a single MOE record: a leading cell, header rows
        /// chosen by moeLevel, then one cell for each measure included for this report, subreport
        /// and row group. Each included row writes exactly one cell, falling back to an empty
        /// string or "NA" when its divisor cannot be used. Columns written with the same settings
        /// and level therefore keep their rows aligned.
        /// </summary>
        private void DoAddMOEData(ReportType reportType, SubReportType subReport, TMOELevel moeLevel, TMOEReportInfo moe, string lbl, TStatTracker st)
        {
            FReportImage.StartColumn();
            FReportImage.AddCol(0, 0, SynchroStudioCore.Common.SupportClasses.DirectionEnum.ALL, 0);
            FReportImage.SetCurFirstRow();
            // The row group depends on both the report type and the MOE level, and every Contains
            // check below uses it.
            var rowGrp = GetMOEReportRowGroupByReportType(reportType, moeLevel);
            switch (moeLevel)
            {
                // Only period-level columns carry the interval count, cycle, alternative, time
                // plan and time header rows. IntervalMOE writes just the interval count, and the
                // other levels write just the label.
                case TMOELevel.PeriodMOE:
                    FReportImage.AddRowString(lbl);
                    if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.NumberIntervals))
                        FReportImage.AddRowInteger(st.numInts, 0);

                    if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.AverageCycleLength))
                        FReportImage.AddRowFloat1Decimal(st.popCycle);

                    if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Alternative))
                        FReportImage.AddRowString(st.alternate.SafeSubstring(0, 8));

                    if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.TimePlan))
                        FReportImage.AddRowString(st.planID.SafeSubstring(0, 8));

                    if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Time))
                    {
                        // A negative dataTime is shown as "Undefined" instead of a formatted clock
                        // time.
                        if (st.dataTime >= 0)
                        {
                            FReportImage.AddRowString(GrapHelpUnitUnit.FormatTimeAMPM(st.dataTime));
                        }
                        else
                        {
                            FReportImage.AddRowString("Undefined");
                        }
                    }
                    break;
                case TMOELevel.NodeMOE:
                    FReportImage.AddRowString(lbl);
                    break;
                case TMOELevel.IntervalMOE:
                    FReportImage.AddRowInteger(st.numInts, 0);
                    break;
                case TMOELevel.ApproachMOE:
                    FReportImage.AddRowString(lbl);
                    break;
                case TMOELevel.MovementMOE:
                    FReportImage.AddRowString(lbl);
                    break;
                case TMOELevel.LaneGroupMOE:
                    FReportImage.AddRowString(lbl);
                    break;
            }

            // Volume is written only for levels up to and including MovementMOE in TMOELevel's
            // declared order.
            if (moeLevel <= TMOELevel.MovementMOE)
            {
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Volume))
                    FReportImage.AddRowInteger(moe.unVolume, 0);
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.AverageDelay))
            {
                // Per-vehicle averages divide by unVolume and round half away from zero; for
                // example, delayPerc 4500 over 300 vehicles gives 15. With zero volume, an empty
                // cell holds the row's place.
                if (moe.unVolume > 0)
                {
                    FReportImage.AddRowInteger((int)Math.Round(moe.delayPerc / moe.unVolume, MidpointRounding.AwayFromZero), 0);
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);
                }
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.HoldingDelay))
            {
                if (moe.unVolume > 0)
                {
                    FReportImage.AddRowInteger((int)Math.Round(moe.Blockdelays / moe.unVolume, MidpointRounding.AwayFromZero), 0);
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);
                }
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.TotalDelay))
            {
                if (moe.unVolume > 0)
                {
                    FReportImage.AddRowInteger((int)Math.Round((moe.delayPerc + moe.Blockdelays) / moe.unVolume, MidpointRounding.AwayFromZero), 0);
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);
                }
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.DelayResults))
            {
                // This total is divided only by 3600 and not by volume, so it is written even when
                // volume is zero; for example, 7200 + 3600 gives 3.
                FReportImage.AddRowInteger((int)Math.Round((moe.delayPerc + moe.Blockdelays) / 3600.0, MidpointRounding.AwayFromZero), 0);
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Stops))
            {
                if (moe.unVolume > 0)
                {
                    // Computes stops * 100 / unVolume through MulDiv; for example, 150 stops over
                    // 300 vehicles gives 50. Here 2 is passed as the second argument, where most
                    // rows pass 0.
                    FReportImage.AddRowInteger(DelphiFunctions.MulDiv(moe.mMOEStops, 100, moe.unVolume), 2);
                }
                else
                {
                    FReportImage.AddRowString(string.Empty);
                }
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.StopsResults))
            {
                FReportImage.AddRowInteger(moe.mMOEStops, 0);
            }

            // The unit system picks the distance divisor: 10000 when metric, 5280 otherwise.
            if (FReportWriterNet.mIsMetric)
            {
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.TravelSpeed))
                {
                    // Zero travel time writes 0 here, not the empty cell that the volume-based
                    // rows use.
                    if (moe.travelTime > 0.0)
                        FReportImage.AddRowInteger((int)Math.Round(moe.dist / moe.travelTime * 3600.0 / 10000.0, MidpointRounding.AwayFromZero), 0);
                    else
                        FReportImage.AddRowInteger(0, 0);
                }

                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.TotalDelayHrs))
                {
                    FReportImage.AddRowInteger((int)Math.Round(moe.travelTime / 3600.0, MidpointRounding.AwayFromZero), 0);
                }

                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.DistanceTraveled))
                {
                    FReportImage.AddRowInteger((int)Math.Round(moe.dist / 10000.0, MidpointRounding.AwayFromZero), 0);
                }
            }
            else
            {
                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.TravelSpeed))
                {
                    // Speed is dist / travelTime * 3600 / 5280; for example, dist 52800 over
                    // travelTime 3600 gives 10.
                    if (moe.travelTime > 0.0)
                        FReportImage.AddRowInteger((int)Math.Round(moe.dist / moe.travelTime * 3600.0 / 5280.0, MidpointRounding.AwayFromZero), 0);
                    else
                        FReportImage.AddRowInteger(0, 0);
                }

                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.TotalDelayHrs))
                {
                    FReportImage.AddRowInteger((int)Math.Round(moe.travelTime / 3600.0, MidpointRounding.AwayFromZero), 0);
                }

                if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.DistanceTraveled))
                {
                    FReportImage.AddRowInteger((int)Math.Round(moe.dist / 5280.0, MidpointRounding.AwayFromZero), 0);
                }
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.FuelGallonsMl))
            {
                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(moe.fuel), MidpointRounding.AwayFromZero), 0);
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.FuelMpgLg))
            {
                // Fuel efficiency needs more than 1 unit of fuel, otherwise the cell shows "NA".
                // Imperial divides dist by 528 * fuel (dist 52800 with fuel 10 gives 10), and
                // metric divides by 1000 * fuel.
                if (moe.fuel > 1d)
                {
                    if (FReportWriterNet.mIsMetric)
                    {
                        FReportImage.AddRowInteger((int)Math.Round(moe.dist / (1000.0 * moe.fuel), MidpointRounding.AwayFromZero), 1);
                    }
                    else
                    {
                        FReportImage.AddRowInteger((int)Math.Round(moe.dist / (528.0 * moe.fuel), MidpointRounding.AwayFromZero), 1);
                    }
                }
                else
                {
                    FReportImage.AddRowString("NA");
                }
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Co))
            {
                // Each emission value is divided by 10 before rounding; for example, CO 255 gives
                // 25.5, which rounds away from zero to 26.
                FReportImage.AddRowInteger((int)Math.Round(moe.CO / 10.0, MidpointRounding.AwayFromZero), 2);
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Nox))
            {
                FReportImage.AddRowInteger((int)Math.Round(moe.NOX / 10.0, MidpointRounding.AwayFromZero), 2);
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Voc))
            {
                FReportImage.AddRowInteger((int)Math.Round(moe.VOC / 10.0, MidpointRounding.AwayFromZero), 2);
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Unserved))
            {
                // Unserved vehicles and yellow cutoff are rounded to whole numbers without any
                // division.
                FReportImage.AddRowInteger((int)Math.Round(moe.unservedVehs, MidpointRounding.AwayFromZero), 0);
            }

            if (FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.Yellow))
            {
                FReportImage.AddRowInteger((int)Math.Round(moe.yellowCutoff, MidpointRounding.AwayFromZero), 0);
            }

            // Written only for ApproachMOE and the levels after it in TMOELevel's order, as
            // MOEDelayScore divided by 360; for example, a score of 720 gives 2.
            if (moeLevel >= TMOELevel.ApproachMOE && FReportInfo.IncludedReports[reportType][subReport].ReportRowsByGroup[rowGrp].Contains(ReportRowType.TotalDel))
            {
                FReportImage.AddRowInteger((int)Math.Round(moe.MOEDelayScore() / 360.0, MidpointRounding.AwayFromZero), 1);
            }

        }

        /// <summary>
        /// Writes the node's description into the current column, one row per token. The first
        /// token gets a "Description: " prefix, and later tokens are added until Tok yields an
        /// empty one. An empty description adds no rows at all.
        /// </summary>
        private void DoAddNotes(CoreNode @int)
        {
            string str = string.Empty, tok = string.Empty;

            if (@int.description == string.Empty)
                return;

            str = @int.description;
            // Both the line-feed and carriage-return characters are passed to Tok as delimiters.
            // Tok consumes str by reference, so each call moves on to the next token.
            GrapHelpUnitUnit.Tok(ref str, ref tok, "\n\r");
            FReportImage.AddRowString("Description: " + tok);
            GrapHelpUnitUnit.Tok(ref str, ref tok, "\n\r");
            while (tok != string.Empty)
            {
                FReportImage.AddRowString(tok);
                GrapHelpUnitUnit.Tok(ref str, ref tok, "\n\r");
            }
        }
        #endregion
    }
}
