/*
 * Writes the HCM 7th edition two-way-stop-control pedestrian report sections for one approach into
 * a TSReportImage grid. Each method first writes a column of row labels and marks it with
 * SetSectionBottom and FinishFirstColumn. It then returns to the section top and fills value
 * columns cell by cell, so the sequence of AddRowString calls in each value column must match the
 * label rows one for one. The approach section gets one blank filler column and one data column.
 * The crosswalk section gets a filler and a main crosswalk column, plus a second pair when a
 * median is present. Both methods then move to the bottom recorded by the labels, start a new
 * section and give that row a bold line.
 */
using System;

using SynchroStudio.Graphics;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Interfaces;

namespace SynchroStudio.Synchro
{
    public partial class SynTReportWriter : ISynReportWriter, IDisposable
    {
        #region HCM7thTWSC_WriteApproach

        /// <summary>
        /// Writes the ten-row approach table: the approach title, yes/no flags for median refuge,
        /// marked crosswalk and RRFB, then the K-factor, approach delay, level of service, average
        /// dissatisfaction and ped crossing LOS from the approach scenario.
        /// </summary>
        private void HCM7thTWSC_WriteApproach(CoreApproach aAppr, ref TSReportImage mReportImage)
        {
            //Get approach title
            DoRunReport_GetApproachTitle sApproachTitle = (int aApprIndex) =>
            {
                // Maps approach ids 1 to 9 to direction abbreviations; id 5 and any value outside
                // 1 to 9 fall to the default and give an empty title cell.
                string result = string.Empty;
                switch (aApprIndex)
                {
                    case 1:
                        result = "NE";
                        break;
                    case 2:
                        result = "NB";
                        break;
                    case 3:
                        result = "NW";
                        break;
                    case 4:
                        result = "EB";
                        break;
                    case 6:
                        result = "WB";
                        break;
                    case 7:
                        result = "SE";
                        break;
                    case 8:
                        result = "SB";
                        break;
                    case 9:
                        result = "SW";
                        break;
                    default:
                        result = string.Empty;
                        break;
                }
                return result;
            };

            #region Setup Row Titles

            //Approach Row
            mReportImage.AddRowString("Approach");

            //Approach Direction Row
            mReportImage.AddRowString("Approach Direction");

            //Median Present Row
            mReportImage.AddRowString("Median Refuge?");

            //Crosswalk Present Row
            mReportImage.AddRowString("Marked Crosswalk?");

            //RRFB Present Row
            mReportImage.AddRowString("RRFB?");

            //Street Smarts K Factor Row
            mReportImage.AddRowString("K-Factor");

            //Approach Ped Delay
            mReportImage.AddRowString("Approach Delay(s)");

            //MMLOS DELAY Level
            mReportImage.AddRowString("Level of Service");

            //Approach Dissatisfaction
            mReportImage.AddRowString("Average Dissatisfaction Prob");

            //Approach Ped Crossing LOS
            mReportImage.AddRowString("Ped Crossing LOS");


            //Set the header for the first column
            mReportImage.SetSectionBottom();
            // Closes the label column after ten rows; this is the row ToSectionBottomRow returns
            // to at the end, however many cells the value columns managed to write.
            mReportImage.FinishFirstColumn();
            #endregion
            try
            {
                #region Setup Values
                // Filler column: skips the "Approach" label row and leaves four blank cells, so
                // the rows below them stay empty.
                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();
                mReportImage.SkipRows(1);

                //Add row string
                mReportImage.AddRowString(string.Empty);

                //Add row string
                mReportImage.AddRowString(string.Empty);

                //Add row string
                mReportImage.AddRowString(string.Empty);

                //Add row string
                mReportImage.AddRowString(string.Empty);
                #endregion

                #region Add Data
                // Data column: skipping one row puts the approach title on the "Approach
                // Direction" row. The next nine writes fill the rows from "Median Refuge?" to "Ped
                // Crossing LOS". The K-factor and delay are shown with two decimals. The
                // dissatisfaction value is rounded to three places with midpoints away from zero
                // and always printed with three decimals.
                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();
                mReportImage.SkipRows(1);

                //Approach int title
                mReportImage.AddRowString(sApproachTitle(aAppr.mApproachId));

                //Median present
                if (aAppr.GetHCM7thTWSCMedianPresent())
                {
                    // The median flag here also decides, in HCM7thTWSC_WriteCrosswalks, whether an
                    // additional crosswalk column is written.
                    mReportImage.AddRowString("Yes");
                }
                else
                {
                    mReportImage.AddRowString("No");
                }

                //Crosswalk present
                if (aAppr.GetApproachFlag(SIM_ApproachFlagEnum.AF_CW_MARKED))
                {
                    mReportImage.AddRowString("Yes");
                }
                else
                {
                    mReportImage.AddRowString("No");
                }

                //RRFB present
                if (aAppr.GetApproachFlag(SIM_ApproachFlagEnum.AF_CW_RRFB))
                {
                    mReportImage.AddRowString("Yes");
                }
                else
                {
                    mReportImage.AddRowString("No");
                }

                //StreetSmarts K Factor
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.GetHCM7thTWSCKFactor()));

                //Approach Ped Delay
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.dHCM7thTWSCPedApproachDelay));

                //Approach LOS
                mReportImage.AddRowString(aAppr.approachScenario.strHCM7thTWSCPedApproachLOS);

                //Approach Rounded Dissatifaction
                mReportImage.AddRowString(Math.Round(aAppr.approachScenario.fHCM7thTWSCAvgPropDissPeds, 3, MidpointRounding.AwayFromZero).ToString("F3"));
                
                //Approach Ped Crossing LOS
                mReportImage.AddRowString(aAppr.approachScenario.strHCM7thTWSCPedCrossingLOS);
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure while reading approach values is reported under this method's name.
                // If the handler returns, the section is still closed below, and cells not yet
                // written stay empty.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSC_WriteApproach", TExceptionLevel.elError, "Main");
            }
            // Jumps to the bottom set by the label column, so the next section starts below every
            // row whether or not the value columns were complete.
            mReportImage.ToSectionBottomRow();
            mReportImage.StartNewSection();
            // The bold line format goes on the first row of the new section, separating it from
            // this table.
            mReportImage.AddCurRowFormat(TLineFormat.lfLineBold);
        }

        #endregion

        #region HCM7thTWSC_WriteCrosswalks

        /// <summary>
        /// Writes the crosswalk table: a main crosswalk column, plus an additional crosswalk column
        /// when the approach has a median. The table lists length, lanes crossed, vehicle volume
        /// crossed and yield rate, then platooning details and the gap and delay results. Row
        /// counts vary with isGroupCalculationRequired, so every column branches on it the same way
        /// as the labels.
        /// </summary>
        private void HCM7thTWSC_WriteCrosswalks(CoreApproach aAppr, ref TSReportImage mReportImage)
        {
            // True when the main crosswalk platoons, or when there is a median and the additional
            // crosswalk platoons. When true, the platooning rows take two lines (ped volume and
            // group critical headway); otherwise they take one blank line. For example, with no
            // median and only additional platooning set, the value is false and a single blank row
            // is used.
            bool isGroupCalculationRequired = aAppr.GetHCM7thTWSCMainPedestrianPlatooning() ||
                (aAppr.GetHCM7thTWSCMedianPresent() && aAppr.GetHCM7thTWSCAdditionalPedestrianPlatooning());

            #region Setup Row Titles

            //Crosswalk Row
            mReportImage.AddRowString("Crosswalk");

            //Crosswalk Length Row
            if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.NetIsMetric())
            {
                // Only the unit in the label changes with the network setting; the value cells
                // apply the matching division below.
                mReportImage.AddRowString("Length (m)");
            }
            else
            {
                mReportImage.AddRowString("Length (ft)");
            }

            //Street Smarts Lanes Crossed
            mReportImage.AddRowString("Lanes Crossed");

            //Veh Vol Crossed
            mReportImage.AddRowString("Veh Vol Crossed (veh/h)");

            //Yield Rate
            mReportImage.AddRowString("Yield Rate(%)");

            //Platooning
            mReportImage.AddRowString("Ped Platooning");

            //Crosswalk Platooning
            if (isGroupCalculationRequired)
            {
                // Indented labels mark these two rows as details of the "Ped Platooning" row above
                // them.
                mReportImage.AddRowString("    Ped Vol Crossed (p/h)");
                mReportImage.AddRowString("    Group Critical Headway (s)");
            }
            else
            {
                // A single placeholder row keeps the label count at thirteen when no grouping
                // applies, versus fourteen with the two platooning detail rows.
                mReportImage.AddRowString(string.Empty);
            }

            //Crosswalk Critical Headway
            mReportImage.AddRowString("Critical Headway (s)");

            //Crosswalk Probability of Bocked Lanes
            mReportImage.AddRowString("Prob of Blocked Lane");

            //Crosswalk Probability of Delayed Crossing
            mReportImage.AddRowString("Prob of Delayed Crossing");

            //Crosswalk Delay for Adquite Gap
            mReportImage.AddRowString("Delay for adq Gap (s)");

            //Crosswalk Average Delay for Pedestrians
            mReportImage.AddRowString("Avg Ped Delay (s)");

            //Empty row
            mReportImage.AddRowString(string.Empty);

            //Set the header for the first column
            mReportImage.SetSectionBottom();
            // Records the table bottom after thirteen or fourteen label rows; both value columns
            // are written relative to this section.
            mReportImage.FinishFirstColumn();
            #endregion
            try
            {
                #region Setup Values
                // Filler column for the main crosswalk: fourteen blank cells, enough to cover the
                // longer of the two label layouts.
                mReportImage.StartColumn();
                mReportImage.ToSectionTopRow();

                //Approach int title
                mReportImage.AddRowString(string.Empty);

                //Crosswalk Length
                mReportImage.AddRowString(string.Empty);

                //Street Smarts Through Lanes Crossed
                mReportImage.AddRowString(string.Empty);

                //Street Smarts Total Veh Volume Crossed
                mReportImage.AddRowString(string.Empty);

                //Street Smart Yield Rate
                mReportImage.AddRowString(string.Empty);

                //MMLOS Platooning
                mReportImage.AddRowString(string.Empty);

                //Ped Volume
                mReportImage.AddRowString(string.Empty);

                //Group Critical Headway
                mReportImage.AddRowString(string.Empty);

                //Critical Headway
                mReportImage.AddRowString(string.Empty);

                //Probability of Blocked Lane
                mReportImage.AddRowString(string.Empty);

                //Probability of Delayed Crossing
                mReportImage.AddRowString(string.Empty);

                //Delay for adequate gap
                mReportImage.AddRowString(string.Empty);

                //Average ped delay
                mReportImage.AddRowString(string.Empty);

                //Level of Service
                mReportImage.AddRowString(string.Empty);

                #endregion
                #region Main
                // Main crosswalk column. The first blank cell sits on the "Crosswalk" label row,
                // and the length lands on the "Length" row.
                mReportImage.ToSectionTopRow();
                mReportImage.StartColumn();
                mReportImage.AddRowString(string.Empty);

                //Crosswalk Length
                if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.NetIsMetric())
                {
                    // In metric mode the getter's value is divided by 10.0 before printing, so 125
                    // is shown as 12.5. In imperial mode the value is printed unchanged.
                    mReportImage.AddRowString((aAppr.GetHCM7thTWSCMainCrossWalkLength(false) / 10.0).ToString());
                }
                else
                {
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainCrossWalkLength(false).ToString());
                }

                //Street Smarts Through Lanes Crossed
                mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainCrosswalkThroughLanesCrossed().ToString());

                //Street Smarts Total Veh Volume Crossed
                mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainCrosswalkVehicularVolumeCrossed().ToString());

                //Street Smart Yield Rate
                mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainYieldRate().ToString());

                //MMLOS Platooning
                if (aAppr.GetHCM7thTWSCMainPedestrianPlatooning())
                {
                    // Main platooning implies isGroupCalculationRequired is true, so the label
                    // column has the two detail rows these values fill.
                    mReportImage.AddRowString("Yes");

                    //Ped Volume
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCMainPedestrianVolume().ToString());

                    //Group Critical Headway
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM7thTWSCMainGroupCriticalHeadway));
                }
                else
                {
                    // Without main platooning, the blank rows written here must match the label
                    // layout: two when the additional crosswalk still needs group rows, one
                    // otherwise.
                    mReportImage.AddRowString("No");

                    //Ped Volume
                    if (isGroupCalculationRequired)
                    {
                        mReportImage.AddRowString(string.Empty);
                        mReportImage.AddRowString(string.Empty);
                    }
                    else
                    {
                        // One placeholder, matching the single blank label row, so "Critical
                        // Headway" stays aligned.
                        mReportImage.AddRowString(string.Empty);
                    }
                }

                //Critical Headway
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainCriticalHeadway));

                //Probability of Blocked Lane
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainProbBlockedLane));

                //Probability of Delayed Crossign
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainProbDelayedCrossing));

                //Delay for adequate gap
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainDelayForAdqGap));
                
                //Average ped delay
                mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCMainAvgPedDelay));

                //Level of Service
                mReportImage.AddRowString(string.Empty);
                #endregion
            }
            catch (Exception ex)
            {
                // Failures in the main column are reported here, separately from the additional
                // column's try block, so the additional crosswalk is still attempted.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSC_WriteCrosswalks", TExceptionLevel.elError, "Main");
            }

            #region Additional
            // The additional crosswalk column is written only when a median is present; without
            // one the table has just the main columns.
            if (aAppr.GetHCM7thTWSCMedianPresent())
            {
                try
                {
                    #region Setup Values
                    // Filler column for the additional crosswalk. It has twelve blanks, two fewer
                    // than the main filler, and the trailing rows are left untouched.
                    mReportImage.StartColumn();
                    mReportImage.ToSectionTopRow();

                    //Approach int title
                    mReportImage.AddRowString(string.Empty);

                    //Crosswalk Length
                    mReportImage.AddRowString(string.Empty);

                    //Street Smarts Through Lanes Crossed
                    mReportImage.AddRowString(string.Empty);

                    //Street Smarts Total Veh Volume Crossed
                    mReportImage.AddRowString(string.Empty);

                    //Street Smart Yield Rate
                    mReportImage.AddRowString(string.Empty);

                    //MMLOS Platooning
                    mReportImage.AddRowString(string.Empty);

                    //Ped Volume
                    mReportImage.AddRowString(string.Empty);

                    //Group Critical Headway
                    mReportImage.AddRowString(string.Empty);

                    //Critical Headway
                    mReportImage.AddRowString(string.Empty);

                    //Probability of Blocked Lane
                    mReportImage.AddRowString(string.Empty);

                    //Probability of Delayed Crossing
                    mReportImage.AddRowString(string.Empty);

                    //Delay for adequate gap
                    mReportImage.AddRowString(string.Empty);
                    #endregion
                    #region Additional

                    // Additional crosswalk values follow the same row order as the main column,
                    // except that there is no trailing level-of-service placeholder.
                    mReportImage.ToSectionTopRow();
                    mReportImage.StartColumn();
                    mReportImage.AddRowString(string.Empty);

                    //Crosswalk Length
                    if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.NetIsMetric())
                    {
                        // Same metric conversion as the main crosswalk: the stored length divided
                        // by 10.0.
                        mReportImage.AddRowString((aAppr.GetHCM7thTWSCAdditionalCrossWalkLength(false) / 10.0).ToString());
                    }
                    else
                    {
                        mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalCrossWalkLength(false).ToString());
                    }

                    //Street Smarts Through Lanes Crossed
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalCrosswalkThroughLanesCrossed().ToString());

                    //Street Smarts Total Veh Volume Crossed
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalCrosswalkVehicularVolumeCrossed().ToString());

                    //Street Smart Yield Rate
                    mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalYieldRate().ToString());

                    //Platooning
                    if (aAppr.GetHCM7thTWSCAdditionalPedestrianPlatooning())
                    {
                        // Additional platooning also makes isGroupCalculationRequired true here,
                        // because this branch only runs with a median present, so two detail rows
                        // are written.
                        mReportImage.AddRowString("Yes");

                        //Ped Volume
                        mReportImage.AddRowString(aAppr.GetHCM7thTWSCAdditionalPedestrianVolume().ToString());

                        //Group Critical Headway
                        mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.fHCM7thTWSCAdditionalGroupCriticalHeadway));
                    }
                    else
                    {
                        mReportImage.AddRowString("No");

                        // Here group rows are required only because the main crosswalk platoons,
                        // so two blanks keep this column aligned with the main one.
                        if (isGroupCalculationRequired)
                        {
                            mReportImage.AddRowString(string.Empty);
                            mReportImage.AddRowString(string.Empty);
                        }
                        else
                        {
                            mReportImage.AddRowString(string.Empty);
                        }
                    }

                    //Critical Headway
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalCriticalHeadway));

                    //Probability of Blocked Lane
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalProbBlockedLane));

                    //Probability of Delayed Crossign
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalProbDelayedCrossing));

                    //Delay for adequate gap
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalDelayForAdqGap));

                    //Average ped delay
                    mReportImage.AddRowString(string.Format("{0:0.00}", aAppr.approachScenario.iHCM7thTWSCAdditionalAvgPedDelay));
                    #endregion
                }
                catch (Exception ex)
                {
                    // Reported under the same method name as the main column's failure, so the log
                    // does not tell main from additional failures.
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSC_WriteCrosswalks", TExceptionLevel.elError, "Main");
                }
            }
            #endregion

            // Returns to the bottom recorded at the label column, so a shorter additional column
            // or a failed column does not shift the next section.
            mReportImage.ToSectionBottomRow();

            //Add a thick line to the end of the section
            mReportImage.StartNewSection();
            // Puts a bold separator on the first row of the next section, as the approach table
            // does.
            mReportImage.AddCurRowFormat(TLineFormat.lfLineBold);
        }

        #endregion

    }
}
