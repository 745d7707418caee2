/*
 * Reads traffic impact analysis figures for a lane group and projects them forward. Development
 * volume, future years and growth rate come from parameterized SQLite queries on a new
 * TDataModule2, keyed by the current dmTIA.TIAID. GetFutureVolume instead takes its rate and year
 * count from the current network scenario and compounds the combined existing-plus-development
 * volume yearly. GetFutureAdjustedFlowRate builds on that result. A separate check counts known
 * process names in tasklist output.
 */
using System;
using Microsoft.Data.Sqlite;
using SynchroStudio.Models.V12.Core;
using DirectionEnum = GrapHelpUnit.DirectionEnum;
using DelphiFunctions = AdditionalClasses.DelphiFunctions;
using CommonExceptionsUnitUnit = CommonExceptionsUnit.CommonExceptionsUnitUnit;

namespace SynTIAIntegrationDM {
public partial class SynTIAIntegrationDMUnit {
	private delegate double GetFutureVolume_myPower(double aX, double aY);
	private delegate int IsSingleSynchroRunning_DoOccurrenceCount(string aSubstring, string aText);
	public static TDataModule2 DataModule2 { get; set; } = new TDataModule2();
	
	public static int GetDevelopmentVolumeFromDatabase(TCLaneGroup lngrp) {
		int result = 0;

		TDataModule2 mDataModule = new TDataModule2(); 
		result = 0;
		try {
			mDataModule = new TDataModule2();
			// Only a lane group with a positive node, an approach from 1 to 9 and a direction byte
			// from 1 to 6 is looked up; anything else, including null, returns 0 without touching
			// the database.
			if ((lngrp != null) && (lngrp.mLaneGroupNodeId > 0) && (lngrp.mLaneGroupApproachId > 0) && (lngrp.mLaneGroupApproachId <= 9) && ((byte)lngrp.mLaneGroupDirection >= 1) && ((byte)lngrp.mLaneGroupDirection <= 6)) {
				SqliteDataReader readerget = null;
				try {
					mDataModule.qryGetTIAVolume.Parameters.Clear();
					mDataModule.qryGetTIAVolume.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
					mDataModule.qryGetTIAVolume.Parameters.AddWithValue("@NodeID", lngrp.mLaneGroupNodeId);
					mDataModule.qryGetTIAVolume.Parameters.AddWithValue("@ApprID", lngrp.mLaneGroupApproachId);
					readerget = mDataModule.qryGetTIAVolume.ExecuteReader();
					// Only the first row is used; the direction picks which volume column is
					// returned, and a null column leaves 0.
					if (readerget.Read()) {
						switch (lngrp.mLaneGroupDirection) {
							case DirectionEnum.LN_U_TURN:
								if (readerget["UTurnVol"] != DBNull.Value) {
									result = Convert.ToInt32(readerget["UTurnVol"]);
								}
								break;
							case DirectionEnum.LN_LEFT_TURN_2:
								if (readerget["L2Vol"] != DBNull.Value) {
									result = Convert.ToInt32(readerget["L2Vol"]);
								}
								break;
							case DirectionEnum.LN_LEFT_TURN:
								if (readerget["LeftVol"] != DBNull.Value) {
									result = Convert.ToInt32(readerget["LeftVol"]);
								}
								break;
							case DirectionEnum.LN_THRU:
								if (readerget["ThruVol"] != DBNull.Value) {
									result = Convert.ToInt32(readerget["ThruVol"]);
								}
								break;
							case DirectionEnum.LN_RIGHT_TURN:
								if (readerget["RightVol"] != DBNull.Value) {
									result = Convert.ToInt32(readerget["RightVol"]);
								}
								break;
							case DirectionEnum.LN_RIGHT_TURN_2:
								if (readerget["R2Vol"] != DBNull.Value) {
									result = Convert.ToInt32(readerget["R2Vol"]);
								}
								break;
							default:
								result = 0;
								break;
						}
					}
				} catch(Exception ex) {
					// Errors are handed to PrepareAndRaiseException at critical level; the finally
					// block still closes the reader.
					CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "GetDevelopmentVolumeFromDatabase",
						CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
				} finally {
					if (readerget != null) {
						readerget.Close();
					}
				}
			}
		} finally {
			mDataModule = null;
		}
		return result;
	}
	
	/// <summary>
	/// Maps the six lane directions to 0 through 5, from U-turn to second right; any other value
	/// also gives 0, the same as a U-turn.
	/// </summary>
	public static int GetEnumAsNumber(DirectionEnum E) {
		int result = 0;
		result = 0;
		if (E == DirectionEnum.LN_U_TURN)
			result = 0;
		else if (E == DirectionEnum.LN_LEFT_TURN_2)
			result = 1;
		else if (E == DirectionEnum.LN_LEFT_TURN)
			result = 2;
		else if (E == DirectionEnum.LN_THRU)
			result = 3;
		else if (E == DirectionEnum.LN_RIGHT_TURN)
			result = 4;
		else if (E == DirectionEnum.LN_RIGHT_TURN_2)
			result = 5;
		return result;
	}
	
	/// <summary>
	/// Returns the member name for the six lane directions and an empty string for any other value.
	/// </summary>
	public static string GetEnumAsString(DirectionEnum E) {
		string result = string.Empty;
		result = string.Empty;
		if (E == DirectionEnum.LN_U_TURN)
			result = "LN_U_TURN";
		else if (E == DirectionEnum.LN_LEFT_TURN_2)
			result = "LN_LEFT_TURN_2";
		else if (E == DirectionEnum.LN_LEFT_TURN)
			result = "LN_LEFT_TURN";
		else if (E == DirectionEnum.LN_THRU)
			result = "LN_THRU";
		else if (E == DirectionEnum.LN_RIGHT_TURN)
			result = "LN_RIGHT_TURN";
		else if (E == DirectionEnum.LN_RIGHT_TURN_2)
			result = "LN_RIGHT_TURN_2";
		return result;
	}
	
	/// <summary>
	/// Passes the future volume, the scenario growth factor cast to int (so 1.9 becomes 1) and the
	/// lane group's peak hour factor to MulDiv.
	/// </summary>
	public static int GetFutureAdjustedFlowRate(TCLaneGroup lngrp) {
		return DelphiFunctions.MulDiv(GetFutureVolume(lngrp), (int)lngrp.laneGroupScenario.growthFactor, lngrp.GetPeakHourFactor());
	}
	
	/// <summary>
	/// Reads the development volume already stored on the scenario, not the database value from
	/// GetDevelopmentVolumeFromDatabase.
	/// </summary>
	public static int GetDevelopmentVolume(TCLaneGroup lngrp) {
		return lngrp.laneGroupScenario.iTIADevelopmentVolume;
	}
	
	public static int GetCombinedVolume(TCLaneGroup lngrp) {
		int result = 0;
		// Development volume may be negative, and a sum below zero is clamped, so 100 plus -150
		// gives 0, not -50.
		result = lngrp.laneGroupScenario.mLaneGroupVolume + GetDevelopmentVolume(lngrp);
		if (result < 0)
			result = 0;
		return result;
	}

	public static int GetFutureVolume(TCLaneGroup lngrp) {
		int result = 0;
		// Integer power by repeated multiplication: the exponent is rounded half to even, so 2.5
		// years counts as 2 and 3.5 as 4, and zero or negative years give 1.
		Func<double, double, double> myPower = delegate(double aX, double aY) {
			double powerResult = 0;
			
			powerResult = 1;
			for (int i = 1; i <= Math.Round(aY, MidpointRounding.ToEven); i++)
				powerResult *= aX;
			return powerResult;
		};
		double mGrowthRate = 0;
		double mFutureYearsCount = 0;
		double mGRate = 0;
		result = 0;
		// Rate and years come from the current network scenario, not from GetGrowthRate or
		// GetFutureYears.
		mGrowthRate = CommonConstants.CommonConstantsUnit.gCurrentNet.networkScenario.FTIAGrowthRate;
		mFutureYearsCount = CommonConstants.CommonConstantsUnit.gCurrentNet.networkScenario.FTIAFutureYears;
		if ((lngrp != null) && (lngrp.mLaneGroupNodeId > 0) && (lngrp.mLaneGroupApproachId > 0) && (lngrp.mLaneGroupApproachId <= 9) && ((byte)lngrp.mLaneGroupDirection >= 1) && ((byte)lngrp.mLaneGroupDirection <= 6)) {
			int mCombinedVol = GetCombinedVolume(lngrp);
			mGRate = mGrowthRate * 0.01;
			// The rate is a percentage: with a combined volume of 200, a rate of 2 and 3 years,
			// 200 × 1.02³ = 212.24, which rounds to 212.
			result = (int)Math.Round(mCombinedVol * myPower(1 + mGRate, mFutureYearsCount), MidpointRounding.ToEven);
		}
		return result;
	}
	
	/// <summary>
	/// Reads the Year column of the first row for the current TIA; no row or a null value returns
	/// 0.
	/// </summary>
	public static double GetFutureYears() {
		double result = 0;

		TDataModule2 mDataModule = new TDataModule2(); 
		result = 0;
		try {
			mDataModule = new TDataModule2();
			SqliteDataReader readerget = null;
			try {
				mDataModule.qryGetFutureYears.Parameters.Clear();
				mDataModule.qryGetFutureYears.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
				readerget = mDataModule.qryGetFutureYears.ExecuteReader();
				if (readerget.Read() && (readerget["Year"] != DBNull.Value)) {
					result = Convert.ToDouble(readerget["Year"]);
				}
			} catch(Exception ex) {
				CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "SynTIAIntegrationDM.GetFutureYears",
					CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
			} finally {
				if (readerget != null) {
					readerget.Close();
				}
			}
		} finally {
			mDataModule = null;
		}
		return result;
	}
	
	/// <summary>
	/// Reads the GrowthRate column of the first row for the current TIA; no row or a null value
	/// returns 0.
	/// </summary>
	public static double GetGrowthRate() {
		double result = 0;

		TDataModule2 mDataModule = new TDataModule2(); 
		result = 0;
		try {
			mDataModule = new TDataModule2();
			SqliteDataReader readerget = null;
			try {
				mDataModule.qryGetGrowthRate.Parameters.Clear();
				mDataModule.qryGetGrowthRate.Parameters.AddWithValue("@TIA_ID", SynTIADM.SynTIADMUnit.dmTIA.TIAID);
				readerget = mDataModule.qryGetGrowthRate.ExecuteReader();
				if (readerget.Read() && (readerget["GrowthRate"] != DBNull.Value)) {
					result = Convert.ToDouble(readerget["GrowthRate"]);
				}
			} catch(Exception ex) {
				CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "SynTIAIntegrationDM.GetGrowthRate",
					CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
			} finally {
				if (readerget != null) {
					readerget.Close();
				}
			}
		} finally {
			mDataModule = null;
		}
		return result;
	}
	
	/// <summary>
	/// Returns true when the three listed names together appear at most once in the tasklist
	/// output; any exception returns false.
	/// </summary>
	public static bool IsSingleSynchroRunning() {
		bool result = false;
		string mOutput = string.Empty;
		int synchroCount = 0;

		Func<string, string, int> DoOccurrenceCount = delegate(string aSubstring, string aText) {
			int occurrenceCountResult = 0;
			int i = 0;

			occurrenceCountResult = 0;
			// Counts non-overlapping, case-sensitive matches by restarting the search just past
			// each hit.
			i = aText.IndexOf(aSubstring, 0);
			while (i != -1) {
				occurrenceCountResult++;
				i = aText.IndexOf(aSubstring, i + aSubstring.Length);
			}
			return occurrenceCountResult;
		};

		synchroCount = 0;
		try {
			mOutput = GetDosOutput("tasklist", @"C:\");
			synchroCount += DoOccurrenceCount("Synchro12", mOutput);
			synchroCount += DoOccurrenceCount("SimTraffic12", mOutput);
			synchroCount += DoOccurrenceCount("TripGen11", mOutput);
			// Any two occurrences, such as one Synchro12 and one TripGen11, make the total 2 and
			// the result false.
			if (synchroCount > 1) {
				result = false;
			} else {
				result = true;
			}
		} catch (Exception) {
			result = false;
		}
		return result;
	}
}
}
