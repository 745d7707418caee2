/*
 * Builds the HCM 7th all-way-stop detail report for one unsignalized node. AllWayHCM7thSupport
 * fills an input structure, HCM_AllWayStopControl computes results into it, and the results are
 * written into the shared FReportImage grid and rendered through FPrintContext. The first column
 * holds row labels. DoReportSetupColumns then defines one column per lane group, and each of those
 * columns appends its values in exactly the label order. A second section adds one column per
 * computed lane of each approach, so changing a label means changing the matching append in every
 * column that writes that row.
 */
using System;
using AdditionalClasses;
using SynchroStudio.Models.V12.Core;
using HCM7thAWSCEdit;
using HCM7thAWSCSupport;
using HCM7thAWSCNodeEdit;
using GrapHelpUnit;
using SynApproachsUnit;
using SynTIAIntegrationDM;
using SynReportImgUnit;
using static SynchroStudio.UI.Core.Views.Reports.ReportImage;
using SynchroStudio.Commands.ReportCommand;

namespace SynReportUnit;

public partial class TReportWriter : IDisposable
	{
		/// <summary>
		/// Clears the image first, so a node that is not a TCUnsig, or not an all-way stop, ends
		/// with an empty image and nothing rendered.
		/// </summary>
		private void DoRunReport_HCM7thAWSCDetail(TCNode oCNode)
		{
			THCM7thAWSCNodeForm HCM7thAWSCNodeForm = new THCM7thAWSCNodeForm();
			int curCol = 0;
			int numberOfColumns = 0;
			// recordDirection and direction are both read from the same column entry.
			// recordDirection is used to build the movement record name, and direction is used for
			// the lane group lookup.
			DirectionEnum recordDirection = DirectionEnum.LN_NONE;
			DirectionEnum direction;
			int approachId;
			TSLaneGroup lgP;
			TSApproach curSApproach;
			// Running sum of the lane counts of every column that has a lane group.
			int totalLanes = 0;
			string approach_WorldPoint = string.Empty;
			string recordName = string.Empty;
			string curApp = string.Empty;
			string recordName_subject = string.Empty;
			string simDirectionString = string.Empty;
			int numberOfApproaches = 0, iCtr2 = 0;
			int numberOfLanes_approach = 0;
			int flowRate = 0;
			double volume;

			double laneFlowRate_laneGroups;

			// Starts as null and is filled by InitializeIntersectionData through the ref argument.
			HCM7thInStructPtrAWSC hcm7InStructPtrAWSC = null;
			AllWayHCM7thSupport support = new AllWayHCM7thSupport();
			DirectionEnum laneGroupMovementFirstDirection = DirectionEnum.LN_NONE;
			DirectionEnum laneGroupMovementSecondDirection = DirectionEnum.LN_NONE;


			string itemStr = string.Empty;

			FReportImage.clear();

			if (!(oCNode is TCUnsig))
			{
				return; // exit on wrong type
			}

			TCUnsig node = (TCUnsig)oCNode;

			if (!AllWayHCM7thSupport.IsCurrentIntersectionAllWayStop(node)) return;

			// The intersection name becomes the second title line.
			FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));

			support.InitializeIntersectionData(node, ref hcm7InStructPtrAWSC);

			// The computation reads its analysis period from the network scenario, so this must be
			// set before HCM_AllWayStopControl runs.
			hcm7InStructPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = FReportWriterNet.networkScenario.mAnalysisPeriodMins;

			// A return code of 2 is handled as a failure. The report then holds only the computed
			// error message as one row with no column header.
			if (HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref hcm7InStructPtrAWSC.Value) == 2)
			{
				FReportImage.title = string.Empty;
				FPrintContext.SetTitle("HCM 7th AWSC");
				FReportImage.NoColumnHeader();
				FReportImage.AddRowString(hcm7InStructPtrAWSC.Value.errorMessage.SbyteArrayToString());
				FReportImage.Render(FPrintContext, FReportInfo);
				return;
			}


			// The structure is rebuilt and computed again. This call's return code is not checked,
			// and every value read below comes from this second run.
			support.InitializeIntersectionData(node, ref hcm7InStructPtrAWSC);

			hcm7InStructPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = FReportWriterNet.networkScenario.mAnalysisPeriodMins;

			HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref hcm7InStructPtrAWSC.Value);

			FReportImage.title = string.Empty;
			FPrintContext.SetTitle("HCM 7th AWSC");
			// The three intersection rows are filled only by the first data column. The blank row
			// after them separates this block from the movement section.
			FReportImage.AddRowString("Intersection");
			FReportImage.AddRowString("Intersection Delay, s/veh");
			FReportImage.AddRowString("Intersection LOS");

			FReportImage.AddRowString(string.Empty); //odd line spacer

			FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

			FReportImage.AddRowString("Movement");
			// Stores the row count from just before the Lane Configurations label is added, which
			// is that label's row position.
			FReportImage.laneConfigRow = FReportImage.UsedRows();
			FReportImage.AddRowString("Lane Configurations"); FReportImage.AddRowString("Traffic Vol, veh/h"); FReportImage.AddRowString("Future Vol, veh/h"); FReportImage.AddRowString("Peak Hour Factor"); FReportImage.AddRowString("Heavy Vehicles, %"); FReportImage.AddRowString("Mvmt Flow"); FReportImage.AddRowString("Number of Lanes");

			FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);

			FReportImage.AddRowString("Approach");
			FReportImage.AddRowString("Opposing Approach");
			FReportImage.AddRowString("Opposing Lanes");
			FReportImage.AddRowString("Conflicting Approach Left");
			FReportImage.AddRowString("Conflicting Lanes Left");
			FReportImage.AddRowString("Conflicting Approach Right");
			FReportImage.AddRowString("Conflicting Lanes Right");
			FReportImage.AddRowString("HCM Control Delay, s/veh");
			FReportImage.AddRowString("HCM LOS");

			// Closes the label column of this section; the data columns are laid out next to it.
			FReportImage.SetSectionBottom();
			FReportImage.FinishFirstColumn();

			// Fills mReportColumnAppId and mReportColumnDir with one approach and direction per
			// column, and sets mReportImageColNum.
			DoReportSetupColumns(TReportType.rptHCM7thAWSCDetail, new SetOf<TReportOptionsEnum>(), node);

			numberOfColumns = FReportImage.mReportImageColNum;

			for (curCol = 0; curCol <= numberOfColumns - 1; curCol++)
			{
				FReportImage.StartColumn();
				// Returns to the section's first row so that this column's values line up with the
				// labels.
				FReportImage.SetCurFirstRow();

				approachId = FReportImage.mReportColumnAppId[curCol];
				recordDirection = FReportImage.mReportColumnDir[curCol];
				direction = FReportImage.mReportColumnDir[curCol];

				// Fills the "Intersection" label row.
				FReportImage.AddRowString(string.Empty);

				bool isOppAppWritten = false;

				// Intersection delay and LOS appear once, in column 0. Every other column writes
				// blanks there to keep its rows aligned.
				if (curCol == 0)
				{
					FReportImage.AddRowString(Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.controlDelay_intersection));
					FReportImage.AddRowString(Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.levelOfService_intersection));
				}
				else
				{
					FReportImage.AddRowString(string.Empty);
					FReportImage.AddRowString(string.Empty);
				}

				// Matches the blank spacer row in the label column.
				FReportImage.AddRowString(string.Empty);

				// When the column has no lane group, nothing more is added, so the column stops
				// after the intersection block.
				lgP = node.GetLG(approachId, direction);

				if (lgP != null)
				{
					FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(approachId, direction));

					curSApproach = lgP.SLaneGroupSApproach();

					// The lane count text is marked with "<" when the lane group of the second
					// shared direction is set as shared, and with ">" when the first one is. For
					// example, one lane shared both ways shows as "<1>".
					itemStr = GrapHelpUnitUnit.dStr(lgP.mLaneGroupLanesNumber);

					lgP.SLaneGroupSApproach().GetShareDirections(direction, ref laneGroupMovementFirstDirection, ref laneGroupMovementSecondDirection);

					if (laneGroupMovementSecondDirection != DirectionEnum.LN_NONE)
					{
						if (curSApproach.lngrps[(int)laneGroupMovementSecondDirection].mIsSharedBySettings)
							itemStr = "<" + itemStr;
					}

					if (laneGroupMovementFirstDirection != DirectionEnum.LN_NONE)
					{
						if (curSApproach.lngrps[(int)laneGroupMovementFirstDirection].mIsSharedBySettings)
							itemStr = itemStr + ">";
					}

					FReportImage.AddRowString(itemStr);

					FReportImage.AddRowInteger(lgP.laneGroupScenario.mLaneGroupVolume, 0);

					FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(lgP), 0);

					// With a period of 30 minutes or more, the Peak Hour Factor row shows 100 and
					// the flow is the future volume. With a shorter period, such as 15 minutes,
					// the row shows the lane group's factor with 2 decimals, and the flow is the
					// future adjusted flow rate.
					if (FReportWriterNet.networkScenario.mAnalysisPeriodMins >= 30)
					{
						FReportImage.AddRowInteger(100, 0);
						flowRate = SynTIAIntegrationDMUnit.GetFutureVolume(lgP);
					}
					else
					{
						FReportImage.AddRowInteger(lgP.GetPeakHourFactor(), 2);

						flowRate = SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(lgP);

					}

					FReportImage.AddRowInteger(lgP.laneGroupScenario.mHeavyVehicles, 0);

					FReportImage.AddRowInteger(flowRate, 0);

					FReportImage.AddRowInteger(lgP.mLaneGroupLanesNumber, 0);

					totalLanes = totalLanes + lgP.mLaneGroupLanesNumber;

					// approachId is 1-based and indexes the world point labels. recordName joins
					// that label with the direction string, and it must match the movement record
					// names produced by the computation.
					approach_WorldPoint = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1];

					simDirectionString = GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)recordDirection - 1];
					recordName = approach_WorldPoint + simDirectionString;

					numberOfApproaches = hcm7InStructPtrAWSC.Value.IntersectionInformation.numberOfApproaches;

					// Finds the computed approach whose record name equals the label, then scans
					// its movements for this column's movement. The scan is bounded by the
					// approach's lane count.
					for (int i = 0; i <= numberOfApproaches - 1; i++)
					{
						curApp = hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].recordName.SbyteArrayToString();

						if (approach_WorldPoint == curApp)
						{
							numberOfLanes_approach = hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes;

							for (iCtr2 = 0; iCtr2 <= numberOfLanes_approach - 1; iCtr2++)
							{
								recordName_subject = hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].movementsAtIntersection[iCtr2].recordName.SbyteArrayToString();
								if (recordName_subject == recordName)
								{

									// The approach rows are written only in the column whose
									// movement is the approach's first one (index 0). Later
									// movements of the same approach get blanks in those rows.
									if (iCtr2 == 0)
									{
										FReportImage.AddRowString(approach_WorldPoint);
										FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].ApproachRecordName_Opposing.SbyteArrayToString()));
										FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes_Opposing));
										FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].ApproachRecordName_conflictingLeft.SbyteArrayToString()));
										FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes_ConflictingLeft));
										FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].ApproachRecordName_conflictingRight.SbyteArrayToString()));
										FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes_ConflictingRight));
										FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].controlDelay_approach));
										FReportImage.AddRowString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].levelOfService_approach.ToString());
										isOppAppWritten = true;
									}
									else
									{
										// These nine blanks stand in for the nine approach rows,
										// from Approach to HCM LOS.
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);
										FReportImage.AddRowString(string.Empty);

										//ANeed an whitespace in the lane column so DataGrid doesn't join cells (see Data Grid Merge Mode).
										FReportImage.AddRowString(" ");
										// This flag is set in both branches, so the fallback below
										// runs only when no movement matched.
										isOppAppWritten = true;
									}
								}
							}
						}
					}

					// When nothing matched, the column gets the same blank rows as a non-first
					// movement, which keeps its height equal to the other columns.
					if (!isOppAppWritten)
					{
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);
						FReportImage.AddRowString(string.Empty);

						//ANeed an whitespace in the lane column so DataGrid doesn't join cells (see Data Grid Merge Mode).
						FReportImage.AddRowString(" ");
					}
				}
			}

			// Moves past the longest column so that the lane section starts below all of the
			// movement data.
			FReportImage.SetCurAfterLastRow();

			//========================
			FReportImage.StartNewSection();
			FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
			// These twenty labels fix the order in which each lane column below appends its twenty
			// values.
			FReportImage.AddRowString("Lane");
			FReportImage.AddRowString("Vol Left, %");
			FReportImage.AddRowString("Vol Thru, %");
			FReportImage.AddRowString("Vol Right, %");
			FReportImage.AddRowString("Sign Control");
			FReportImage.AddRowString("Traffic Vol by Lane");
			FReportImage.AddRowString("LT Vol");
			FReportImage.AddRowString("Through Vol");
			FReportImage.AddRowString("RT Vol");
			FReportImage.AddRowString("Lane Flow Rate");
			FReportImage.AddRowString("Geometry Grp");
			FReportImage.AddRowString("Degree of Util (X)");
			FReportImage.AddRowString("Departure Headway (Hd)");
			FReportImage.AddRowString("Convergence, Y/N");
			FReportImage.AddRowString("Cap");
			FReportImage.AddRowString("Service Time");
			FReportImage.AddRowString("HCM Lane V/C Ratio");
			FReportImage.AddRowString("HCM Control Delay, s/veh");
			FReportImage.AddRowString("HCM Lane LOS");
			FReportImage.AddRowString("HCM 95th-tile Q");

			FReportImage.SetSectionBottom();
			FReportImage.FinishFirstColumn();

			// Footnotes and the overridden flags are reset before the lane columns are written.
			FReportImage.AddTabs6();
			FFootNotes = new SetOf<TFootNotesEnum>();
			GrapHelpUnitUnit.ResetbOverridden();

			numberOfApproaches = hcm7InStructPtrAWSC.Value.IntersectionInformation.numberOfApproaches;

			// Lane columns follow the order of approachesAtIntersection, with one column per lane
			// up to numberOfLanes.
			for (int i = 0; i <= numberOfApproaches - 1; i++)
			{
				recordName = hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].recordName.SbyteArrayToString();

				numberOfLanes_approach = hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].numberOfLanes;

				for (iCtr2 = 0; iCtr2 <= numberOfLanes_approach - 1; iCtr2++)
				{
					// Going back to the section's top row before StartColumn puts each lane column
					// next to the labels.
					FReportImage.ToSectionTopRow();

					FReportImage.StartColumn();

					recordName_subject = hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].movementsAtIntersection[iCtr2].recordName.SbyteArrayToString();

					// The column header is the approach name plus the 1-based lane number. For
					// example, "NB" with iCtr2 = 0 gives "NBLn1".
					FReportImage.AddRowString(recordName + "Ln" + System.Convert.ToString(iCtr2 + 1));
					// Proportions are scaled to percent and rounded away from zero. For example,
					// 0.125 becomes 12.5, which rounds to 13 and shows as "13%".
					FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].proportionOfLeftTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
					FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].proportionOfThruVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
					FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].proportionOfRightTurningVehicles * 100), MidpointRounding.AwayFromZero)) + "%");
					FReportImage.AddRowString("Stop");
					// The volume is rounded before the turn volumes are derived from it. For
					// example, 101.6 becomes 102, and a left proportion of 0.25 then gives 25.5,
					// which rounds to 26 LT Vol.
					volume = Math.Round(Convert.ToDouble(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].volume), MidpointRounding.AwayFromZero);
					FReportImage.AddRowString(System.Convert.ToString(Math.Round(volume, MidpointRounding.AwayFromZero)));
					FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(volume * hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].proportionOfLeftTurningVehicles), MidpointRounding.AwayFromZero)));
					FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(volume * hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].proportionOfThruVehicles), MidpointRounding.AwayFromZero)));
					FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(volume * hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].proportionOfRightTurningVehicles), MidpointRounding.AwayFromZero)));
					// The rounded lane flow rate is kept for the V/C ratio below, and the same
					// rounded value is printed in the next row.
					laneFlowRate_laneGroups = Math.Round(Convert.ToDouble(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].laneFlowRate), MidpointRounding.AwayFromZero);
					FReportImage.AddRowString(System.Convert.ToString(Math.Round(Convert.ToDouble(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].laneFlowRate), MidpointRounding.AwayFromZero)));
					FReportImage.AddRowString(Convert.ToString(Math.Round(Convert.ToDouble(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].GeometryGroupCode), MidpointRounding.AwayFromZero)));
					// Degree of utilization is shown rounded to 3 places through RoundStr.
					FReportImage.AddRowString(System.Convert.ToString(RoundStr(ref hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].degreeOfUtilization, 3)));
					FReportImage.AddRowString(Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].initialDepartureHeadway));

					// Shows whether the departure headway calculation converged for this lane.
					if (hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].flagForConvergence)
						FReportImage.AddRowString("Yes");
					else
						FReportImage.AddRowString("No");


					var cap = hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].capacity;

					FReportImage.AddRowString(System.Convert.ToString(cap));
					FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].serviceTime));
					// V/C is the rounded lane flow divided by capacity, rounded to 3 places. For
					// example, 450 / 900 gives 0.5. When capacity is zero or negative, "0" is
					// written and no division is done.
					if (cap > 0)
					{
						var tmp = laneFlowRate_laneGroups / cap;
						FReportImage.AddRowString(System.Convert.ToString(RoundStr(ref tmp, 3)));
					}
					else
						FReportImage.AddRowString("0");

					FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].controlDelay));
					FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].levelOfService_lane));
					FReportImage.AddRowString(System.Convert.ToString(hcm7InStructPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[i].lanesAtIntersection[iCtr2].queueLength));
				}
			}

			// Both sections are drawn together. Until this call, the image has only been built in
			// memory.
			FReportImage.Render(FPrintContext, FReportInfo);
		}
	}
