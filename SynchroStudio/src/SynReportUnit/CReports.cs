/*
 * Builds an HCM signalized intersection capacity analysis report for every signalized intersection
 * of a node. For each TSSignal, it runs the node's HCM delay and critical-ratio routines, then
 * writes a first column of row labels, some of them only when DoFindRelevantRows selected them. It
 * then fills one column per movement in exactly that label order, using SkipRows wherever a value
 * is absent so later values stay on their labelled rows. After the columns it writes an
 * intersection summary and the footnote legends. FReportImage, FPrintContext and FFootNotes are
 * shared writer state, cleared or reset for each intersection before use.
 */
using AdditionalClasses;
using SynchroATMSInt;
using SynReportUnit.Sim_Synch;
using SynThemeManager;
using SynATMStoSynchroConversions;
using SynTIAIntegrationDM;
using SynGetPetersenData;
using SynchroStudio;
using SynchroStudio.Models.V12.Core;
using SynchroConverters;
using SynchroTreeManagersDM;
using System;
using System.Linq;
using ARGALib;
using RWMessages;
using SynchroExport;
using DevExpress.Xpf.Core;
using GrapHelpUnit;
using SynNodeSUnit;
using SynPhasesUnit;
using SynTimePlansUnit;
using SynApproachsUnit;
using static CommonEnumerationsDM.CommonEnumerationsDMUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static SynFileModelUnit.SynFileModelUnit;
using static SynGraph_Main.Globals;
using static SynGraphMisc.SynGraphMiscUnit;
using static SynIntxAdvis.SynIntxAdvisUnit;
using static SynTWPLicensingUnit.SynTWPLicensingUnitUnit;
using SynchroStudio.Properties;
using Signal4D = SynchroStudio.CBaseSignal4DM.CBaseSignal4D;
using SimSignal = SynchroStudio.CBaseSignal4DM.CBaseSignal4D.SimSignal;




namespace SynReportUnit
{
    public partial class TReportWriter : IDisposable
    {
        /// <summary>
        /// Produces one HCM report page per signalized intersection in oCNode; intersections of
        /// other types are passed over without output.
        /// </summary>
        private void DoHCM(TCNode oCNode)
        {
            oCNode.ForEachIntersection(delegate (TCIntersection intx)
            {
                // Every local is declared inside the delegate, so nothing carries from one
                // intersection's page to the next.
                SetOf<TRowSkipOptionsEnum> RowsToInclude = default;
                bool defactoSub = false;
                bool defactoSub2 = false; int iPhase = 0; DirectionEnum defDir = DirectionEnum.LN_NONE; DirectionEnum defDir2 = DirectionEnum.LN_NONE; string tempStr = String.Empty; TSPhase phase;
                TSTimePlan timePlan; TSApproach approach; int timeplanphasenumber = 0; TSLaneGroup lg; DirectionEnum direction = DirectionEnum.LN_NONE; int iMovement = 0; int i = 0;
                // The report image is cleared before the type check, so a non-signal intersection
                // also leaves it empty.
                FReportImage.clear();
                if (!(intx is TSSignal))
                {
                    return;
                }
                FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
                // CalcHCMDelay and HCMfindCritVCs run before any value is read from the node or
                // its lane groups. RowsToInclude decides which optional rows appear, and the
                // column pass must test the same flags so its rows line up with these labels.
                TSSignal node = (TSSignal)intx; node.CalcHCMDelay(); node.HCMfindCritVCs(); RowsToInclude = DoFindRelevantRows(node); FReportImage.title = " ";
                // laneConfigRow records the index of the next row, which is the "Lane
                // Configurations" row added just after it.
                FPrintContext.SetTitle("HCM Signalized Intersection Capacity Analysis"); FReportImage.AddRowString("Movement"); FReportImage.bDoColumnPic = true; FReportImage.laneConfigRow = FReportImage.UsedRows();
                FReportImage.AddRowString("Lane Configurations"); FReportImage.AddRowString("Traffic Volume (vph)"); FReportImage.AddRowString("Future Volume (vph)"); FReportImage.AddRowString("Ideal Flow (vphpl)");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roWidth)) FReportImage.AddRowString("Lane Width ");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roGrade)) FReportImage.AddRowString("Grade (%)");
                FReportImage.AddRowString("Total Lost time (s)"); FReportImage.AddRowString("Lane Util. Factor");
                // The set intersection is non-empty when bicycle rows, ped rows or both are
                // included. Either one adds both Frpb and Flpb rows.
                if (((new AdditionalClasses.SetOf<TRowSkipOptionsEnum> { TRowSkipOptionsEnum.roBicycle, TRowSkipOptionsEnum.roPed }) * RowsToInclude) != new AdditionalClasses.SetOf<TRowSkipOptionsEnum> { })
                {
                    FReportImage.AddRowString("Frpb, ped/bikes"); FReportImage.AddRowString("Flpb, ped/bikes");
                }

                FReportImage.AddRowString("Frt"); FReportImage.AddRowString("Flt Protected"); FReportImage.AddRowString("Satd. Flow (prot)"); FReportImage.AddRowString("Flt Permitted"); FReportImage.AddRowString("Satd. Flow (perm)");
                // AddCurRowFormat comes before the next label, so the "Peak-hour factor" row is
                // marked with lfLine; the same pattern is used before "Turn Type" and "Lane Grp
                // Cap".
                FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine); FReportImage.AddRowString("Peak-hour factor, PHF");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roGrowth)) FReportImage.AddRowString("Growth Factor (vph)");
                FReportImage.AddRowString("Adj. Flow (vph)"); FReportImage.AddRowString("RTOR Reduction (vph)"); FReportImage.AddRowString("Lane Group Flow (vph)");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roPed)) FReportImage.AddRowString("Confl. Peds. (#/hr)");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roBicycle)) FReportImage.AddRowString("Confl. Bikes (#/hr)");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roTruck)) FReportImage.AddRowString("Heavy Vehicles (%)");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roBus)) FReportImage.AddRowString("Bus Blockages (#/hr)");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roParking)) FReportImage.AddRowString("Parking  (#/hr)");
                FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine); FReportImage.AddRowString("Turn Type"); FReportImage.AddRowString("Protected Phases"); FReportImage.AddRowString("Permitted Phases"); FReportImage.AddRowString("Actuated Green, G (s)");
                FReportImage.AddRowString("Effective Green, g (s)"); FReportImage.AddRowString("Actuated g/C Ratio"); FReportImage.AddRowString("Clearance Time (s)");
                if (RowsToInclude.Contains(TRowSkipOptionsEnum.roActuated)) FReportImage.AddRowString("Vehicle Extension (s)");
                FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfLine); FReportImage.AddRowString("Lane Grp Cap (vph)"); FReportImage.AddRowString("v/s Ratio Prot"); FReportImage.AddRowString("v/s Ratio Perm");
                FReportImage.AddRowString("v/c Ratio"); FReportImage.AddRowString("Uniform Delay, d1"); FReportImage.AddRowString("Progression Factor"); FReportImage.AddRowString("Incremental Delay, d2");
                FReportImage.AddRowString("Delay (s)"); FReportImage.AddRowString("Level of Service"); FReportImage.AddRowString("Approach Delay (s/veh)"); FReportImage.AddRowString("Approach LOS");
                // The section bottom is recorded here, after the label column, so
                // ToSectionBottomRow can return to it once all movement columns are filled.
                FReportImage.SetSectionBottom(); FReportImage.FinishFirstColumn();
                // Sets up the movement columns for the HCM 2010 report type with volume inputs for
                // this node.
                DoReportSetupColumns(TReportType.irHCM2010, new AdditionalClasses.SetOf<TReportOptionsEnum> { TReportOptionsEnum.irVolumeInputs }, node);
                // Footnotes are reset for each intersection. They are gathered while columns are
                // filled and read back when the legend lines are written.
                FFootNotes = new AdditionalClasses.SetOf<TFootNotesEnum> { }; ResetbOverridden(); iMovement = 0;
                // Reads each column's approach id, direction and phase parameter from
                // FReportImage's per-column arrays; columns run from 0 to mReportImageColNum - 1.
                for (i = 0; i <= (FReportImage.mReportImageColNum - 1); i++)
                {
                    FReportImage.StartColumn(); FReportImage.SetCurFirstRow(); iMovement = FReportImage.mReportColumnAppId[i]; direction = FReportImage.mReportColumnDir[i];
                    lg = (TSLaneGroup)node.GetLG(iMovement, direction);
                    // The column parameter is a time-plan phase number. phase stays null when it
                    // is zero or negative, so every later use of phase first checks
                    // timeplanphasenumber > 0.
                    timeplanphasenumber = FReportImage.mReportColumnParam[i]; timePlan = (TSTimePlan)node.GetTimePlan(); phase = null;
                    if (timeplanphasenumber > 0)
                    {
                        phase = (TSPhase)timePlan.GetCPhaseObject(timeplanphasenumber);
                    }
                    // The movement label is written even when the column has no lane group; in
                    // that case it is the column's only entry.
                    FReportImage.AddRowString(MovementStr(iMovement, direction));
                    if ((lg != null))
                    {
                        approach = lg.SLaneGroupSApproach();
                        // The lane count is wrapped with markers for shared neighbours. If the
                        // lane group at defDir2 is shared, "<" goes in front; if the one at defDir
                        // is shared, ">" goes after. For example, 2 lanes sharing only on defDir
                        // gives "2>", and sharing on both sides gives "<2>".
                        tempStr = dStr(lg.mLaneGroupLanesNumber); lg.SLaneGroupSApproach().GetShareDirections(direction, ref defDir, ref defDir2);
                        if ((defDir2 != DirectionEnum.LN_NONE) && approach.lngrps[(int)defDir2].mIsSharedBySettings)
                        {
                            tempStr = "<" + tempStr;
                        }
                        if ((defDir != DirectionEnum.LN_NONE) && approach.lngrps[(int)defDir].mIsSharedBySettings)
                        {
                            tempStr = tempStr + ">";
                        }
                        FReportImage.AddRowString(tempStr); FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupVolume, 0);
                        FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lg), 0);
                        FReportImage.AddRowInteger(lg.laneGroupScenario.mIdealSatFlow, 0);
                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roWidth))
                        {
                            FReportImage.AddRowString(FReportWriterNet.FormatDist(lg.mLaneWidth));
                        }
                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roGrade))
                        {
                            // Grade is an approach-level value, so only the approach's prime
                            // direction shows it. Other columns skip one row to keep the "Grade
                            // (%)" row aligned.
                            if (approach.FindPrimeDirection() == direction) { FReportImage.AddRowString(dStr(approach.mGrade) + "%"); } else { FReportImage.SkipRows(1); }
                        }
                        // With zero total volume, the seven saturation-flow rows are left blank:
                        // lost time, utilization, Frt, Flt protected, protected flow, Flt
                        // permitted and permitted flow. When ped/bike rows are included, the two
                        // Frpb/Flpb rows make it nine.
                        if (lg.laneGroupScenario.mLGTotalVolume == 0)
                        {
                            if (((new AdditionalClasses.SetOf<TRowSkipOptionsEnum> { TRowSkipOptionsEnum.roBicycle, TRowSkipOptionsEnum.roPed }) * RowsToInclude) != new AdditionalClasses.SetOf<TRowSkipOptionsEnum> { }) { FReportImage.SkipRows(9); }
                            else FReportImage.SkipRows(7);
                        }
                        else
                        {
                            // Lost time comes in tenths and goes out with one implied decimal. The
                            // utilization factor is written through OverridableToString with two
                            // decimals.
                            FReportImage.AddRowInteger(lg.GetLostTime10(), 1); FReportImage.AddRowString(OverridableToString(lg.mLaneUtilFactorOv, 2));
                            if (((new AdditionalClasses.SetOf<TRowSkipOptionsEnum> { TRowSkipOptionsEnum.roBicycle, TRowSkipOptionsEnum.roPed }) * RowsToInclude) != new AdditionalClasses.SetOf<TRowSkipOptionsEnum> { })
                            {
                                // Factors are scaled by 100 and rounded half away from zero, so
                                // 0.847 becomes 85 and is written with two implied decimals.
                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_FRPB * 100), MidpointRounding.AwayFromZero), 2);
                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_FLPB * 100), MidpointRounding.AwayFromZero), 2);
                            }
                            // Index 0 of HCM_fLT and HCM_SatFlow feeds the protected rows and
                            // index 1 the permitted rows, matching the label order "Flt
                            // Protected", "Satd. Flow (prot)", "Flt Permitted", "Satd. Flow
                            // (perm)".
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_fRT * 100), MidpointRounding.AwayFromZero), 2); FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_fLT[0] * 100), MidpointRounding.AwayFromZero), 2);
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_SatFlow[0]), MidpointRounding.AwayFromZero), 0); FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_fLT[1] * 100), MidpointRounding.AwayFromZero), 2);
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_SatFlow[1]), MidpointRounding.AwayFromZero), 0);
                        }
                        FReportImage.AddRowInteger(lg.GetPeakHourFactor(), 2);
                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roGrowth))
                        {
                            // Growth factor is written as a percentage string only when its row
                            // was included.
                            FReportImage.AddRowString(dStr(lg.laneGroupScenario.growthFactor) + "%");
                        }
                        FReportImage.AddRowString(dStr(lg.laneGroupScenario.mPHFAdjustedVol));
                        // RTOR reduction and lane group flow are written as floats with no
                        // decimals.
                        FReportImage.AddRowFloat(lg.mHCM_RTORReduct, 0);
                        FReportImage.AddRowFloat(lg.HCM_Volume, 0);

                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roPed))
                        {
                            // Conflicting pedestrians are shown only for non-through movements
                            // with a positive count. Otherwise an empty string still fills the
                            // row.
                            if (direction != DirectionEnum.LN_THRU && (lg.laneGroupScenario.mLaneGroupConflictPeds > 0))
                            {
                                FReportImage.AddRowInteger(lg.laneGroupScenario.mLaneGroupConflictPeds, 0);
                            }
                            else
                            {
                                FReportImage.AddRowString(String.Empty);
                            }
                        }
                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roBicycle))
                        {
                            // Bicycles and parking follow the same rule: a positive or enabled
                            // value is printed, otherwise an empty string holds the row.
                            if (lg.laneGroupScenario.mLGConflictingBicycles > 0)
                            {
                                FReportImage.AddRowInteger(lg.laneGroupScenario.mLGConflictingBicycles, 0);
                            }
                            else
                            {
                                FReportImage.AddRowString(String.Empty);
                            }
                        }
                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roTruck)) { FReportImage.AddRowString(dStr(lg.laneGroupScenario.mHeavyVehicles) + "%"); }
                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roBus)) { FReportImage.AddRowInteger(lg.laneGroupScenario.mBusStops, 0); }
                        if (RowsToInclude.Contains(TRowSkipOptionsEnum.roParking))
                        {
                            if (lg.laneGroupScenario.mIsParking)
                            {
                                FReportImage.AddRowInteger(lg.laneGroupScenario.mParkingNumber, 0);
                            }
                            else
                            {
                                FReportImage.AddRowString(String.Empty);
                            }
                        }
                        // Turn type and the protected and permitted phase rows are filled only for
                        // phaseable movements. Other movements skip those three rows.
                        if (node.mApproachs[iMovement].IsPhaseable(direction))
                        {
                            // The turn type enum indexes TURN_TYPE_STRINGS. An "NA" result is
                            // blanked when the lane group has no volume.
                            tempStr = TURN_TYPE_STRINGS[(int)node.GetLaneGroupTurnType(iMovement, direction)];
                            if (lg.laneGroupScenario.mLGTotalVolume == 0) { if (tempStr == "NA") tempStr = String.Empty; }
                            FReportImage.AddRowString(tempStr);
                            // Row 0 of mControlPhaseIds gives the protected phases and row 1 the
                            // permitted phases. Each is encoded with a space separator.
                            tempStr = EncodePhaseStr(lg.laneGroupScenario.mControlPhaseIds.GetRow(0), " ");

                            // A phase conflict appends "!" to the phase string and adds
                            // fnConflict, which later prints the "!" legend line.
                            if (node.PhaseBlockConflicts(lg.laneGroupScenario.mControlPhaseIds.GetRow(0), SIM_ProtPermPhaseType.SIM_PROTECTED, iMovement, direction))
                            {
                                FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnConflict };
                                tempStr = tempStr + "!";
                            }

                            FReportImage.AddRowString(tempStr);
                            tempStr = EncodePhaseStr(lg.laneGroupScenario.mControlPhaseIds.GetRow(1), " ");

                            if (node.PhaseBlockConflicts(lg.laneGroupScenario.mControlPhaseIds.GetRow(1), SIM_ProtPermPhaseType.SIM_PERMITTED, iMovement, direction))
                            {
                                FFootNotes += new SetOf<TFootNotesEnum> { TFootNotesEnum.fnConflict };
                                tempStr = tempStr + "!";
                            }

                            FReportImage.AddRowString(tempStr);
                        }
                        else
                        {
                            FReportImage.SkipRows(3);
                        }

                        if (lg.laneGroupScenario.mLGTotalVolume > 0)
                        {
                            // Green times are scaled by 10 for one implied decimal. The g/C ratio
                            // is mHCM_Green divided by the node cycle, times 100. For example, 36
                            // s of green in a 90 s cycle gives 40, shown as 0.40.
                            FReportImage.AddRowInteger((int)Math.Round(lg.HCM_AGreen * 10, MidpointRounding.AwayFromZero), 1); FReportImage.AddRowInteger((int)Math.Round(lg.mHCM_Green * 10, MidpointRounding.AwayFromZero), 1);
                            FReportImage.AddRowInteger((int)Math.Round(lg.mHCM_Green / node.mSignal_HCM_Cycle * 100, MidpointRounding.AwayFromZero), 2);
                            // Clearance time is the phase's yellow plus all-red time. Without a
                            // phase number the row is skipped.
                            if (timeplanphasenumber > 0) { FReportImage.AddRowInteger(phase.mPhaseYellowTime + phase.mPhaseAllRedtime, 1); } else FReportImage.SkipRows(1);
                            if (RowsToInclude.Contains(TRowSkipOptionsEnum.roActuated))
                            {
                                if (timeplanphasenumber > 0) { FReportImage.AddRowInteger(phase.mVehicleExtension10, 1); } else { FReportImage.SkipRows(1); }
                            }
                            FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_Cap), MidpointRounding.AwayFromZero), 0);
                        }
                        else
                        {
                            // A zero-volume group skips the five green/capacity rows: actuated
                            // green, effective green, g/C, clearance and capacity. A sixth row is
                            // skipped when the vehicle extension row is present.
                            if (RowsToInclude.Contains(TRowSkipOptionsEnum.roActuated)) FReportImage.SkipRows(6); else FReportImage.SkipRows(5);
                        }

                        if (lg.laneGroupScenario.mLGTotalVolume > 0)
                        {
                            tempStr = string.Empty;
                            // Index 0 of critLG and vsRatios is the protected side and index 1 the
                            // permitted side. A critical lane group gets a "c" prefix, and a ratio
                            // that is not positive leaves the row empty.
                            if (lg.critLG[0]) { tempStr = "c"; }
                            if (lg.vsRatios[0] > 0)
                            {
                                FReportImage.AddRowString(tempStr + FormatFloatE(lg.vsRatios[0], 2));
                            }
                            else
                            {
                                FReportImage.AddRowString(String.Empty);
                            }

                            tempStr = string.Empty;
                            if (lg.critLG[1]) { tempStr = "c"; }
                            if (lg.vsRatios[1] > 0) { FReportImage.AddRowString(tempStr + FormatFloatE(lg.vsRatios[1], 2)); } else { FReportImage.AddRowString(String.Empty); }


                            // CheckForDefactoLane reports a de facto left or right lane through
                            // its two ref flags. When either flag is set, the returned value
                            // replaces v/c with two implied decimals and a "dl" suffix when the
                            // left flag is set, otherwise "dr". Each set flag adds its own
                            // footnote.
                            iPhase = lg.CheckForDefactoLane(ref defactoSub, ref defactoSub2);
                            if ((defactoSub || defactoSub2))
                            {
                                if (defactoSub)
                                {
                                    FFootNotes = FFootNotes + new SetOf<TFootNotesEnum> { TFootNotesEnum.fnDefactoLeft };
                                }

                                if (defactoSub2)
                                {
                                    FFootNotes = FFootNotes + new SetOf<TFootNotesEnum> { TFootNotesEnum.fnDefactoRight };

                                }

                                tempStr = formatDecL(iPhase, 2);
                                if (defactoSub) tempStr = tempStr + "dl"; else tempStr = tempStr + "dr";
                                FReportImage.AddRowString(tempStr);
                            }
                            else if (lg.HCM_X >= 0)
                            {
                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_X * 100), MidpointRounding.AwayFromZero), 2);
                            }
                            else
                            {
                                FReportImage.AddRowString("no cap");
                            }

                            // The delay rows use the same HCM_X test. d1, d2 and total delay carry
                            // one implied decimal and the progression factor two. LOS comes from
                            // losStr on the total delay.
                            if (lg.HCM_X >= 0)
                            {
                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_Delay1 * 10), MidpointRounding.AwayFromZero), 1);


                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_PF * 100), MidpointRounding.AwayFromZero), 2);
                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_Delay2 * 10), MidpointRounding.AwayFromZero), 1);
                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(lg.HCM_Delay * 10), MidpointRounding.AwayFromZero), 1);
                                FReportImage.AddRowString(losStr(lg.HCM_Delay));
                            }
                            else
                            {
                                // Without a valid HCM_X, the five delay rows are still filled,
                                // with "Error" markers, a blank progression factor and LOS F, so
                                // the row count stays at five.
                                FReportImage.AddRowString("Error");
                                FReportImage.AddRowString(String.Empty);
                                FReportImage.AddRowString("Error");
                                FReportImage.AddRowString("Error");
                                FReportImage.AddRowString("F");
                            }
                        }
                        else
                        {
                            // A zero-volume group skips all eight rows from "v/s Ratio Prot" to
                            // "Level of Service".
                            FReportImage.SkipRows(8);
                        }

                        // Approach delay and LOS appear once per approach, in its prime direction
                        // column. Other columns skip those two rows, and a negative approach delay
                        // shows "Error" and F.
                        if (approach.FindPrimeDirection() == direction)
                        {
                            if (approach.HCM_Delay >= 0)
                            {
                                FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(approach.HCM_Delay * 10), MidpointRounding.AwayFromZero), 1);
                                FReportImage.AddRowString(losStr(approach.HCM_Delay));
                            }
                            else
                            {
                                FReportImage.AddRowString("Error");
                                FReportImage.AddRowString("F");
                            }
                        }
                        else
                        {
                            FReportImage.SkipRows(2);
                        }

                    }
                }

                // Returns to the row recorded by SetSectionBottom, so the summary starts below the
                // movement table.
                FReportImage.ToSectionBottomRow();

                // A negative node delay is shown as "Error". losStr receives the raw value in
                // either case.
                if (node.mSignal_HCM_Delay >= 0) { tempStr = FormatFloatE(node.mSignal_HCM_Delay, 1); } else { tempStr = "Error"; }
                FReportImage.AddCurRowFormat(SynReportImgUnit.TLineFormat.lfNewSection);
                FReportImage.AddRowString("Intersection Summary");

                FReportImage.AddRowString("HCM 2000 Control Delay (s/veh)" + "\t\t\t\u0006" + tempStr + "\tHCM 2000 Level of Service" + "\u0006\u0006\u0006\u0006\u0006" + losStr(node.mSignal_HCM_Delay));
                // The intersection v/c is SumVS × Cycle × 100 / (Cycle − Lost), rounded half away
                // from zero and shown with two implied decimals. For example, SumVS 0.6, a 90 s
                // cycle and 12 s lost give 5400 / 78 = 69.2, which becomes 69 and is shown as
                // 0.69.
                FReportImage.AddRowString("HCM 2000 Volume to Capacity ratio" + "\t\t\t\u0006" + formatDecL((int)Math.Round(node.mSignal_HCM_SumVS * node.mSignal_HCM_Cycle * 100 / (node.mSignal_HCM_Cycle - node.mSignal_HCM_Lost), MidpointRounding.AwayFromZero), 2));

                FReportImage.AddRowString("Actuated Cycle Length (s) " + "\t\t\t\u0006" + FormatFloatE(node.mSignal_HCM_Cycle, 1) + "\tSum of lost time (s)" + "\u0006\u0006\u0006\u0006\u0006" + FormatFloatE(node.mSignal_HCM_Lost, 1));
                // PerformICUCalc runs before ICUTotal is read, so the utilization line uses values
                // computed for this node. ICUTotal is shown times 100 as a percentage.
                SynNodeSUnitUnit.PerformICUCalc(node);
                FReportImage.AddRowString("Intersection Capacity Utilization" + "\t\t\t\u0006" + FormatFloatE(node.ICUTotal * 100, 1) + "%" + "\tICU Level of Service" + "\u0006\u0006\u0006\u0006\u0006" + SynNodeSUnitUnit.ICULos(node.ICUTotal));


                FReportImage.AddRowString("Analysis Period (min)" + "\t\t\t\u0006" + dStr(FReportWriterNet.networkScenario.mAnalysisPeriodMins));

                // Legend lines start after the last used row, following DoAddNotes. Each legend
                // appears only when the column pass set its footnote; the critical lane group
                // legend is always added.
                DoAddNotes(node); FReportImage.SetCurAfterLastRow(); if (FFootNotes.Contains(TFootNotesEnum.fnOverride)) FReportImage.AddRowString("*    User Entered Value");

                if (FFootNotes.Contains(TFootNotesEnum.fnDefactoLeft))
                {
                    FReportImage.AddRowString("dl    Defacto Left Lane.  Recode with 1 though lane as a left lane.");
                }

                if (FFootNotes.Contains(TFootNotesEnum.fnDefactoRight))
                {
                    FReportImage.AddRowString("dr    Defacto Right Lane.  Recode with 1 though lane as a right lane.");
                }

                if (FFootNotes.Contains(TFootNotesEnum.fnConflict))
                {
                    FReportImage.AddRowString("!    Phase conflict between lane groups.");
                }

                FReportImage.AddRowString("c    Critical Lane Group");
                FPrintContext.StdTabs(false); FReportImage.bDoColumnPic = true;
                // The page is bound to this node and its time plan, with color output chosen when
                // the report display setting is rptColor, and then rendered.
                FReportImage.SetReportImageNode(node, (TSTimePlan)node.GetTimePlan(), FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor);
                FReportImage.Render(FPrintContext, FReportInfo);
            });
        }
    }
}
