/*
 * Builds the column list of the report image for one node before the report is rendered. It first
 * resets FReportImage's column count, then runs an option-driven stage: either the ICU diamond
 * layout, which covers the node and its diamond partner, or a general pass that picks lane groups
 * by direction, lanes, volume and permitted movement and tags signal columns with phase ids. A
 * second stage then appends columns chosen by the report type, per approach or per phase. Both
 * stages write through FReportImage.AddCol with a node id, approach id, direction and phase id, so
 * one call can produce columns from each stage.
 */
using System;
using System.CodeDom;
using System.Runtime.CompilerServices;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro
{
	public partial class SynTReportWriter : ISynReportWriter, IDisposable
	{

		/// <summary>
		/// Fills FReportImage with the columns for node under report type rpt and options intOpts;
		/// it returns nothing and works only through FReportImage.AddCol.
		/// </summary>
		private void DoReportSetupColumns(SynchroStudioCore.Common.SupportClasses.TReportType rpt, SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum> intOpts, SynchroStudioCore.Models.V12.Core.CoreNode node)
		{
			int intTmp = 0;
			int i = 0;
			int nAppr = 0;
			int j = 0;
			// Passed by ref to AssignedLeftVolumeProportion in the left-turn report and never
			// reset between lane groups, so whatever one call leaves in it is seen by the next
			// call.
			SynLaneGroup LaneGrp = null;
			SynchroStudioCore.Models.V12.Core.CoreTimePlan mTimePlan;
			SynLaneGroup lg;
			int intApproach = 0;
			int intPhaseId = 0;
			SynchroStudioCore.Common.SupportClasses.DirectionEnum intDirection = 0;
			bool blnAdd = false;
			// Indexed by phase id 1 to 32, with slot 0 unused. It marks phases already attached to
			// a lane-group column, so the later phase loop skips them.
			bool[] blnPhases = new bool[33];

			//   Important to clear the columns that are not filled out from a possible previous report that has
			//   different columns.  We need to call this method because extra columns may have been added to the
			//    report for various reason.
			FReportImage.mReportImageColNum = 0;

			// Read here because both the leftover-phase loop and the phase sequence report use
			// this time plan.
			mTimePlan = node.GetTimePlan();

			// Counts legs that have a positive adjacent node id over approach ids 1 to 9. The
			// general pass uses the count to tell nodes with more than four approaches from the
			// rest.
			nAppr = 0;
			for (i = 1; i <= 9; i++)
			{
				if (node.GetAdjacentNodeId(i) > 0)
					nAppr = nAppr + 1;
			}

			// This is an exact set comparison, so it matches only when irICUD is the sole option;
			// irICUD combined with anything else takes the general branch.
			if (intOpts == new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>(SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irICUD))
			{
			    // On the second pass node is reassigned to the diamond partner, and it is not
			    // restored. Every report-type branch below therefore runs against the partner node
			    // when this branch was taken.
			    for (j = 0; j <= 1; j++)
			    {
				    //   Show both upstream and downstream data.
				    if (j == 1)
					    node = FReportWriterNet.NetNode(((SynchroStudioCore.Models.V12.Core.CoreIntersection)node).ICUDiamondI);
				    // intApproach is only the column position; ReportColumnApproachId maps it to
				    // the approach id used for every lookup and AddCol call.
				    for (intApproach = 1; intApproach <= 9; intApproach++)
				    {
					    intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					    // Here any nonzero adjacent id counts as a leg, while the other branches
					    // require a positive one.
					    if (node.GetAdjacentNodeId(intTmp) != 0)
					    {
						    // Only left, through and right are considered; U-turns and second
						    // rights get no columns in the ICU layout.
						    for (intDirection = SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN; intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN; intDirection += 1)
						    {
							    lg = (SynLaneGroup)node.GetLG(intTmp, intDirection);
							    if (lg != null)
							    {
								    blnAdd = false;
								    // A lane group gets a column if it has lanes or volume, so a
								    // defined but empty movement is dropped.
								    if (lg.mLaneGroupLanesNumber > 0 || lg.laneGroupScenario.mLaneGroupVolume > 0)
									    blnAdd = true;
								    if (blnAdd)
									    FReportImage.AddCol(node.mNodeId, intTmp, intDirection, 0);
							    }
						    }
					    }
				    }
			    }
			}
			else if (intOpts != new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>())
			{
				// General pass for any non-empty option set. Each leg is scanned from U-turn to
				// the second right turn, and the rules below only ever turn blnAdd on.
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					if (node.GetAdjacentNodeId(intTmp) > 0)
					{
						// The full direction range is used here, unlike the ICU pass.
						for (intDirection = SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN; intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN_2; intDirection += 1)
						{
							lg = (SynLaneGroup)node.GetLG(intTmp, intDirection);

							blnAdd = false;
							// With file output, left, through and right are forced in even when no
							// lane group exists, so the file keeps a fixed set of columns per
							// approach.
							if ((FPrintContext is TFileContext) && intDirection >= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN && intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN)
								blnAdd = true;

							// A missing lane group can only produce a column through the
							// file-output rule above, and it carries phase id 0.
							if (lg == null)
							{
								if (blnAdd)
									FReportImage.AddCol(node.mNodeId, intTmp, intDirection, 0);
							}
							else
							{
								//   Right now we don't care about volume counts for LOS calcs
								//   This is for existing versions of Synchro and not for TSAR.
								if ((intOpts * new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>(SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLOS, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irVCDelay, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irQueues, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irStops, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irVolumeOutputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedInputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedGreens)) != new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>() && lg.laneGroupScenario.mLGTotalVolume > 0)
									blnAdd = true;
								//   We only want LOS data showing if we are LOS or FHWA formatting the report.
								if ((intOpts * new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>(SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLaneInputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irVolumeInputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLaneOutputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irSimulation, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irDetectors, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irTimingInputs)) != new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>())
								{
									// With more than four legs, only lane groups that have lanes
									// or volume are added. For example, on a five-leg node an
									// unused right turn is left out. With four legs or fewer,
									// left, through and right are added even when empty.
									if (nAppr > 4)
									{
										//   more than 4 approaches, add all lane groups with lanes.
										if (lg.mLaneGroupLanesNumber > 0 || lg.laneGroupScenario.mLaneGroupVolume > 0)
											blnAdd = true;
									}
									else
									{
										//    4 approaches, special case.
										if (intDirection >= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN && intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN || (lg.mLaneGroupLanesNumber > 0 || lg.laneGroupScenario.mLaneGroupVolume > 0))
											blnAdd = true;
									}
								}
								// For LOS, actuated or timing options, a U-turn or left that has
								// volume and is a permitted movement is added even if no earlier
								// rule matched.
								if ((intOpts * new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>(SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLOS, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedInputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedGreens, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irTimingInputs)) != new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>() && intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN && (lg.laneGroupScenario.mLaneGroupVolume > 0 && lg.IsPermMovement()))
									blnAdd = true;
								if (blnAdd)
								{
									// Reset for each column so that non-signal nodes, and groups
									// matching no phase rule, are tagged with phase 0.
									intPhaseId = 0;
									if (node is SynchroStudioCore.Models.V12.Core.CoreSignal)
									{
										// A nonzero protected phase decides the case. If that
										// phase is negative, or the second protected slot is
										// filled, the group gets phase 0 and the permitted phase
										// is not tried.
										if (lg.PhaseId(SynchroStudioCore.Common.SupportClasses.SIM_ProtPermPhaseType.SIM_PROTECTED, 0) != 0)
										{
											if (lg.PhaseId(SynchroStudioCore.Common.SupportClasses.SIM_ProtPermPhaseType.SIM_PROTECTED, 0) > 0 && lg.laneGroupScenario.mControlPhaseIds[0, 1] == 0)
											{
												intPhaseId = lg.PhaseId(SynchroStudioCore.Common.SupportClasses.SIM_ProtPermPhaseType.SIM_PROTECTED, 0);
												// Recording the phase keeps the leftover-phase loop
												// from adding a second column for it.
												blnPhases[intPhaseId] = true;
											}
										}
										else
										{
											if (lg.PhaseId(SynchroStudioCore.Common.SupportClasses.SIM_ProtPermPhaseType.SIM_PERMITTED, 0) > 0 && lg.laneGroupScenario.mControlPhaseIds[1, 1] == 0) //permitted with no protected overlap
											{
												intPhaseId = lg.PhaseId(SynchroStudioCore.Common.SupportClasses.SIM_ProtPermPhaseType.SIM_PERMITTED, 0);
												blnPhases[lg.PhaseId(SynchroStudioCore.Common.SupportClasses.SIM_ProtPermPhaseType.SIM_PERMITTED, 0)] = true;
											}
										}
									}
									// The column is keyed by node, approach id and direction, and
									// carries the phase chosen above or 0.
									FReportImage.AddCol(node.mNodeId, intTmp, intDirection, intPhaseId);
								}
							}
						}
					}
					else if ((FPrintContext is TFileContext) && intApproach <= 4)
					{
						// For file output, an absent leg in one of the first four positions still
						// gets empty left, through and right columns, keeping three per approach.
						for (intDirection = SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN; intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN; intDirection += 1)
						{
							//   Print empty columns for a partial report so that the ERS file can be correctly read.  This
							//   routine needs to print 3 columns per approach.
							FReportImage.AddCol(node.mNodeId, intTmp, intDirection, 0);
						}
					}
				}

				//   If we are adding all of the various phase parameters, we need to add
				//   the non-protected and non-permitted phases as well.

				if ((intOpts * new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>(SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irLOS, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedInputs, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irActuatedGreens, SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum.irTimingInputs)) != new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.TReportOptionsEnum>() && node is SynchroStudioCore.Models.V12.Core.CoreSignal)
				{
					// Adds a phase-only column, with approach id 10 and direction 0, for each
					// phase in the time plan that no lane group claimed. For example, if phases 2,
					// 4, 6 and 8 exist and lane groups took 2 and 6, columns are added for 4 and
					// 8.
					for (i = 1; i <= 32; i++)
					{
						if (mTimePlan.timePlanScenario.mTimePlanPhases[i] != null && !blnPhases[i])
							FReportImage.AddCol(node.mNodeId, 10, 0, i);
					}
				}

			}  //   end of LOS Cases.

			// The report-type stage runs after the option stage whatever the options were,
			// appending further columns to those already added.
			if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptLeft)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					if (node.GetAdjacentNodeId(intTmp) > 0)
					{
						for (intDirection = SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN; intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN_2; intDirection += 1)
						{
							lg = (SynLaneGroup)node.GetLG(intTmp, intDirection);
							if (lg != null)
							{
								// Only permitted movements with nonzero total volume qualify;
								// U-turns and lefts are then added directly.
								if (lg.laneGroupScenario.mLGTotalVolume != 0 && lg.IsPermMovement())
								{
									// For other directions, the group must carry a positive share
									// of left-turn volume as reported by
									// AssignedLeftVolumeProportion.
									if (intDirection <= SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN || lg.AssignedLeftVolumeProportion(ref LaneGrp) > 0.0)
										FReportImage.AddCol(node.mNodeId, intTmp, intDirection, 0);
								}
							}
						}
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.LeftTurnTreatment || rpt == SynchroStudioCore.Common.SupportClasses.TReportType.PhaseCapAdj)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// One through column is added per leg whose exit volume, as returned by
					// ApproachExitVolume(true), is positive.
					if (node.GetAdjacentNodeId(intTmp) > 0 && node.mApproachs[intTmp].ApproachExitVolume(true) > 0)
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.PhaseSequence)
			{
				// Phase ids 1 to 32 are checked against the time plan, and the phase id fills both
				// the approach slot and the phase slot of the column.
				for (intPhaseId = 1; intPhaseId <= 32; intPhaseId++)
				{
					if (mTimePlan.GetCPhaseObject(intPhaseId) != null)
						FReportImage.AddCol(node.mNodeId, intPhaseId, 0, intPhaseId);
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM2010RoundaboutDetail)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// Roundabout detail tests only that the approach object exists, not the
					// adjacent node id, and adds left, through and right whether or not lane
					// groups are defined.
					if (node.mApproachs[intTmp] != null)
					{
						//   We always show Right, Through, and Left
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN, 0);
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM2010SignalizedPedestrians || rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM2010SignalizedBicycles)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// Pedestrian and bicycle reports use a single through column per existing
					// approach.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM2010AWSCDetail || rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM2010TWSCDetail)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					if (node.mApproachs[intTmp] != null)
					{
						// In the AWSC and TWSC detail reports, a U-turn column needs a lane group
						// that is shared by settings or has volume or lanes.
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN) != null)
						{
							if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).mIsSharedBySettings || node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).laneGroupScenario.mLaneGroupVolume > 0 || node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).mLaneGroupLanesNumber > 0)
								FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN, 0);
						}
						//   We always show thru, right, and left turn 2004 unlike previous versions.
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN, 0);
						// Left, through and right need only a defined lane group.
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM2010TWSCPedestrians)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// TWSC pedestrian reports add one through column per existing approach.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM6thRoundaboutDetail)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// Same three fixed columns per existing approach as the earlier roundabout
					// detail.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN, 0);
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM6thSignalizedPedestrians || rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM6thSignalizedBicycles)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// Same single through column per existing approach as the earlier pedestrian
					// and bicycle reports.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM6thAWSCDetail || rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM6thTWSCDetail)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					if (node.mApproachs[intTmp] != null)
					{
						// Same U-turn test as the earlier AWSC and TWSC detail reports: shared by
						// settings, volume or lanes.
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN) != null)
						{
							if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).mIsSharedBySettings || node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).laneGroupScenario.mLaneGroupVolume > 0 || node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).mLaneGroupLanesNumber > 0)
								FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN, 0);
						}
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN, 0);
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM6thTWSCPedestrians)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// One through column per existing approach, matching the earlier TWSC
					// pedestrian case.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM7thRoundaboutDetail)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// Left, through and right are added for every existing approach, independent
					// of lane groups.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN, 0);
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM7thSignalizedPedestrians || rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM7thSignalizedBicycles)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// One through column per existing approach.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM7thAWSCDetail || rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM7thTWSCDetail)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					if (node.mApproachs[intTmp] != null)
					{
						// The U-turn column again requires shared-by-settings, volume or lanes;
						// the other three directions need only a defined lane group.
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN) != null)
						{
							if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).mIsSharedBySettings || node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).laneGroupScenario.mLaneGroupVolume > 0 || node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN).mLaneGroupLanesNumber > 0)
								FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_U_TURN, 0);
						}
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_LEFT_TURN, 0);
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
						if (node.GetLG(intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN) != null)
							FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_RIGHT_TURN, 0);
					}
				}
			}
			else if (rpt == SynchroStudioCore.Common.SupportClasses.TReportType.rptHCM7thTWSCPedestrians)
			{
				for (intApproach = 1; intApproach <= 9; intApproach++)
				{
					intTmp = GrapHelpUnitUnit.ReportColumnApproachId(intApproach);
					// One through column per existing approach, as in the other TWSC pedestrian
					// branches.
					if (node.mApproachs[intTmp] != null)
					{
						FReportImage.AddCol(node.mNodeId, intTmp, SynchroStudioCore.Common.SupportClasses.DirectionEnum.LN_THRU, 0);
					}
				}
			}
		}
	}
}
