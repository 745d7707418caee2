/*
 * Turns lane-group traffic data into traffic-impact volumes: a base volume plus a development
 * volume, projected forward by a compound growth rate over a number of years. GetFutureVolume
 * builds on GetCombinedVolume, which adds the development volume stored on the lane group's
 * scenario, and GetFutureAdjustedFlowRate scales the future volume further. The database readers
 * each create a TDataModule2 over the project's main SQLite connection, bind the project's TIA ID,
 * read only the first returned row, and dispose the module afterwards. Two direction helpers map
 * the six turning movements to fixed numbers and names.
 */
using System;
using Microsoft.Data.Sqlite;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    public class SynTIAIntegrationDMUnit
    {
        /// <summary>
        /// Signature of the integer-power helper built as a lambda inside GetFutureVolume.
        /// </summary>
        delegate double GetFutureVolume_myPower(double aX, double aY);

        delegate int IsSingleSynchroRunning_DoOccurrenceCount(string aSubstring, string aText);

        /// <summary>
        /// Reads one movement's development volume for a lane group from the vw_TIAVolume view,
        /// keyed by TIA ID, node and approach. The row holds one column per movement, so the lane
        /// group's direction picks the column; e.g. LN_LEFT_TURN reads LeftVol. The result stays 0
        /// when the lane group fails the range checks, no row matches, or the chosen column is
        /// NULL.
        /// </summary>
        public static int GetDevelopmentVolumeFromDatabase(TCLaneGroup lngrp)
        {
            int iResult;
            iResult = 0;
            TDataModule2 TDataModule2 = null;
            try
            {
                TDataModule2 = new TDataModule2(((TCNetwork)lngrp.mLaneGroupNet).project.ProjectModel);
                // Only a positive node ID, approaches 1 to 9, and directions from LN_U_TURN to
                // LN_RIGHT_TURN_2 in enum order are looked up; anything else returns 0 without
                // running the query.
                if (lngrp != null && lngrp.mLaneGroupNodeId > 0 && lngrp.mLaneGroupApproachId > 0
                    && lngrp.mLaneGroupApproachId <= 9 && lngrp.mLaneGroupDirection >= DirectionEnum.LN_U_TURN &&
                    lngrp.mLaneGroupDirection <= DirectionEnum.LN_RIGHT_TURN_2)
                {
                    SqliteDataReader reader = null;
                    try
                    {
                        // Parameters are cleared before binding so each of the three named
                        // parameters is present exactly once when the command runs.
                        TDataModule2.qryGetTIAVolume.Parameters.Clear();
                        TDataModule2.qryGetTIAVolume.Parameters.AddWithValue("@TIA_ID",
                            ((TCNetwork)lngrp.mLaneGroupNet).project.ProjectModel.DatabaseTIA.TIAID);
                        TDataModule2.qryGetTIAVolume.Parameters.AddWithValue("@NodeID", lngrp.mLaneGroupNodeId);
                        TDataModule2.qryGetTIAVolume.Parameters.AddWithValue("@ApprID", lngrp.mLaneGroupApproachId);

                        reader = TDataModule2.qryGetTIAVolume.ExecuteReader();

                        // Only the first matching row is used; any further rows for the same TIA,
                        // node and approach are ignored.
                        if (reader.Read())
                        {
                            switch (lngrp.mLaneGroupDirection)
                            {
                                case DirectionEnum.LN_U_TURN:
                                    if (reader["UTurnVol"] != DBNull.Value)
                                    {
                                        iResult = Convert.ToInt32(reader["UTurnVol"]);
                                    }

                                    break;
                                case DirectionEnum.LN_LEFT_TURN_2:
                                    if (reader["L2Vol"] != DBNull.Value)
                                    {
                                        iResult = Convert.ToInt32(reader["L2Vol"]);
                                    }

                                    break;
                                case DirectionEnum.LN_LEFT_TURN:
                                    if (reader["LeftVol"] != DBNull.Value)
                                    {
                                        iResult = Convert.ToInt32(reader["LeftVol"]);
                                    }

                                    break;
                                case DirectionEnum.LN_THRU:
                                    if (reader["ThruVol"] != DBNull.Value)
                                    {
                                        iResult = Convert.ToInt32(reader["ThruVol"]);
                                    }

                                    break;
                                case DirectionEnum.LN_RIGHT_TURN:
                                    if (reader["RightVol"] != DBNull.Value)
                                    {
                                        iResult = Convert.ToInt32(reader["RightVol"]);
                                    }

                                    break;
                                case DirectionEnum.LN_RIGHT_TURN_2:
                                    if (reader["R2Vol"] != DBNull.Value)
                                    {
                                        iResult = Convert.ToInt32(reader["R2Vol"]);
                                    }

                                    break;
                                // Any direction without its own volume column yields 0.
                                default:
                                    iResult = 0;
                                    break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // Query failures go to the project's exception handler at critical level;
                        // the reader is still closed in finally, and if the handler returns, the
                        // method returns whatever iResult held at that point.
                        CommonExceptions.PrepareAndRaiseException(((TCNetwork)lngrp.mLaneGroupNet).project.ProjectModel, exception.Message,
                            "GetDevelopmentVolumeFromDatabase", TExceptionLevel.elCritical, "Main");
                    }
                    finally
                    {
                        reader?.Close();
                    }
                }
            }
            finally
            {
                // Disposing the module disposes its three commands, not the connection they run
                // on.
                TDataModule2.Dispose();
            }

            return iResult;
        }

        /// <summary>
        /// Maps the six movements to 0 through 5 in the order U-turn, second left, left, through,
        /// right, second right. Any other value also gives 0, the same as LN_U_TURN, so a 0 alone
        /// does not identify a U-turn.
        /// </summary>
        public static int GetEnumAsNumber(DirectionEnum E)
        {
            int result = 0;
            result = 0;
            if (E == DirectionEnum.LN_U_TURN)
            {
                result = 0;
            }
            else if (E == DirectionEnum.LN_LEFT_TURN_2)
            {
                result = 1;
            }
            else if (E == DirectionEnum.LN_LEFT_TURN)
            {
                result = 2;
            }
            else if (E == DirectionEnum.LN_THRU)
            {
                result = 3;
            }
            else if (E == DirectionEnum.LN_RIGHT_TURN)
            {
                result = 4;
            }
            else if (E == DirectionEnum.LN_RIGHT_TURN_2)
            {
                result = 5;
            }

            return result;
        }

        /// <summary>
        /// Returns the member's name as text for the same six movements, and an empty string for
        /// any other value.
        /// </summary>
        public static string GetEnumAsString(DirectionEnum E)
        {
            string result = string.Empty;
            result = string.Empty;
            if (E == DirectionEnum.LN_U_TURN)
            {
                result = "LN_U_TURN";
            }
            else if (E == DirectionEnum.LN_LEFT_TURN_2)
            {
                result = "LN_LEFT_TURN_2";
            }
            else if (E == DirectionEnum.LN_LEFT_TURN)
            {
                result = "LN_LEFT_TURN";
            }
            else if (E == DirectionEnum.LN_THRU)
            {
                result = "LN_THRU";
            }
            else if (E == DirectionEnum.LN_RIGHT_TURN)
            {
                result = "LN_RIGHT_TURN";
            }
            else if (E == DirectionEnum.LN_RIGHT_TURN_2)
            {
                result = "LN_RIGHT_TURN_2";
            }

            return result;
        }

        /// <summary>
        /// Passes the future volume, the lane group scenario's growthFactor and the lane group's
        /// peak hour factor, in that order, to DelphiFunctions.MulDiv. This growthFactor is
        /// separate from the TIA growth rate already applied inside GetFutureVolume.
        /// </summary>
        public static int GetFutureAdjustedFlowRate(TCLaneGroup lngrp)
        {
            return DelphiFunctions.MulDiv(GetFutureVolume(lngrp), lngrp.laneGroupScenario.growthFactor,
                lngrp.GetPeakHourFactor());
        }

        /// <summary>
        /// Returns the development volume stored on the lane group's scenario without querying the
        /// database, unlike GetDevelopmentVolumeFromDatabase.
        /// </summary>
        public static int GetDevelopmentVolume(TCLaneGroup lngrp)
        {
            return lngrp.laneGroupScenario.iTIADevelopmentVolume;
        }

        /// <summary>
        /// Adds the base lane-group volume and the development volume and clamps a negative sum to
        /// 0; e.g. base 100 with development -150 gives -50, returned as 0.
        /// </summary>
        public static int GetCombinedVolume(TCLaneGroup lngrp)
        {
            int iReslt = 0;
            iReslt = lngrp.laneGroupScenario.mLaneGroupVolume + GetDevelopmentVolume(lngrp);
            if (iReslt < 0)
            {
                iReslt = 0;
            }

            return iReslt;
        }

        /// <summary>
        /// Projects the combined volume forward as volume × (1 + rate/100)^years, rounded half to
        /// even. Example: combined 200, rate 3, years 2 gives 200 × 1.0609 = 212.18, returned as
        /// 212. Lane groups failing the same range checks as the database lookup return 0.
        /// </summary>
        public static int GetFutureVolume(TCLaneGroup lngrp)
        {
            int result = 0;
            double fGrowth = 0;
            double fYears = 0;
            double EstGrowth = 0;

            // Raises aX to aY by repeated multiplication after rounding aY half to even, so 2.5
            // years count as 2 and 3.5 as 4; zero or negative years give a factor of 1.
            GetFutureVolume_myPower myPower = (double aX, double aY) =>
            {
                double dReslt = 0;
                dReslt = 1;
                for (int i = 1; i <= Math.Round(aY, MidpointRounding.ToEven); i++)
                {
                    dReslt = dReslt * aX;
                }

                return dReslt;
            };

            result = 0;
            TCNetwork network = (TCNetwork)lngrp.mLaneGroupNet;

            // When the network's scenario is not included, both rate and years are 0, so the
            // growth factor is 1 and the result equals the combined volume.
            fGrowth = network.bScenarioInclude ? network.networkScenario.FTIAGrowthRate : 0;
            fYears = network.bScenarioInclude ? network.networkScenario.FTIAFutureYears : 0;
            if (lngrp != null && lngrp.mLaneGroupNodeId > 0 && lngrp.mLaneGroupApproachId > 0
                && lngrp.mLaneGroupApproachId <= 9 && lngrp.mLaneGroupDirection >= DirectionEnum.LN_U_TURN &&
                lngrp.mLaneGroupDirection <= DirectionEnum.LN_RIGHT_TURN_2)
            {
                int zVolume = GetCombinedVolume(lngrp);
                // The rate is taken as a percentage, so 3 becomes 0.03.
                EstGrowth = fGrowth * 0.01;
                result = (int)Math.Round(zVolume * myPower(1 + EstGrowth, fYears),
                    MidpointRounding.ToEven);
            }

            return result;
        }

        /// <summary>
        /// Reads the Year column of the selected TIAFutureScenario row for the project's TIA ID.
        /// Returns 0 when no row is selected or Year is NULL; if several rows are selected, only
        /// the first counts.
        /// </summary>
        public static double GetFutureYears(SynchroProjectModel synchroProjectModel)
        {
            double result = 0;
            TDataModule2 DM = null;
            result = 0;
            try
            {
                DM = new TDataModule2(synchroProjectModel);
                SqliteDataReader reader = null;
                try
                {
                    DM.qryGetFutureYears.Parameters.Clear();
                    DM.qryGetFutureYears.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
                    reader = DM.qryGetFutureYears.ExecuteReader();
                    if (reader.Read())
                    {
                        if (reader["Year"] != DBNull.Value)
                        {
                            result = Convert.ToDouble(reader["Year"]);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Failures go to the project's exception handler at critical level; if it
                    // returns, the method returns 0.
                    CommonExceptions.PrepareAndRaiseException(synchroProjectModel, e.Message,
                        "SynTIAIntegrationDM.GetFutureYears", TExceptionLevel.elCritical, "Main");
                }
                finally
                {
                    reader?.Close();
                }
            }
            finally
            {
                DM.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Same pattern as GetFutureYears but reads GrowthRate from the selected TIAFutureScenario
        /// row, returning 0 when no row is selected or the value is NULL. Each call opens and
        /// disposes its own TDataModule2, so calls share no command state.
        /// </summary>
        public static double GetGrowthRate(SynchroProjectModel synchroProjectModel)
        {
            double result = 0;
            TDataModule2 DM = null;
            result = 0;
            try
            {
                DM = new TDataModule2(synchroProjectModel);
                SqliteDataReader reader = null;
                try
                {
                    DM.qryGetGrowthRate.Parameters.Clear();
                    DM.qryGetGrowthRate.Parameters.AddWithValue("@TIA_ID", synchroProjectModel.DatabaseTIA.TIAID);
                    reader = DM.qryGetGrowthRate.ExecuteReader();
                    if (reader.Read())
                    {
                        if (reader["GrowthRate"] != DBNull.Value)
                        {
                            result = Convert.ToDouble(reader["GrowthRate"]);
                        }
                    }
                }
                catch (Exception e)
                {
                    CommonExceptions.PrepareAndRaiseException(synchroProjectModel, e.Message,
                        "SynTIAIntegrationDM.GetGrowthRate", TExceptionLevel.elCritical, "Main");
                }
                finally
                {
                    reader?.Close();
                }
            }
            finally
            {
                DM.Dispose();
            }

            return result;
        }
    }
}
