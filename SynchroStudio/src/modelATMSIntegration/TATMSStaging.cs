/*
 * Stages one intersection's signal timing in flat arrays for export, and converts that staging to
 * and from JSON. PopulateFromSynchro reads a node of a TCNetwork and copies its ring-and-barrier
 * layout. It then gathers overlaps from the lane groups' control phases. Next it fills either the
 * coordinated fields (SetActCoordProperties) or the free-running ones (SetFreeProperties); both
 * run SetPhaseOptions for each active phase. Per-phase slots are indexed by phase id minus 1, and
 * enable and recall flags are only ever set to 1 here, so a reused instance keeps flags from
 * earlier runs. Errors come back as a string, with an empty string meaning success.
 */
using System;
using System.Collections.Generic;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.Reports.Generic;
using JSONManualSerializer;
using AdditionalClasses;

namespace modelATMSIntegration
{
	/// <summary>
	/// Holds one intersection's timing; the arrays are allocated once by field initializers and
	/// later written in place by the populate and JSON methods.
	/// </summary>
	public class TATMSStaging
	{
		/// <summary>
		/// Written by SetCoordination_Modes_Plus_ForceOffMode as 0 to 3, from the time plan's
		/// coordination mode.
		/// </summary>
		public int Coordination_Modes_Plus_ForceOffMode;
		/// <summary>
		/// Written by SetActCoordReferenceTo: 0 for a first-green reference, 1 for a yellow
		/// reference.
		/// </summary>
		public int Pattern_Tran_CoorPhs_Off_Ref;

		/// <summary>
		/// Per-phase arrays have PhaseMax slots (PhaseMax + 1 - 1); phase id p is stored at index p
		/// - 1, so phase 1 uses slot 0.
		/// </summary>
		public int[] Phase_Times_And_Options_Enable_P = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[] Phase_Times_And_Options_Min_Recall = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[] Phase_Times_And_Options_Max_Recall = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[] Phase_Times_And_Options_Ped_Recall = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[] Phase_Times_And_Options_Dual_Entry = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		/// <summary>
		/// The integer per-phase times hold the value from SafeDiv10 after Math.Round, so fractions
		/// are lost.
		/// </summary>
		public int[] Phase_Times_And_Options_Min_Grn = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[] Phase_Times_And_Options_Max_Split = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];

		/// <summary>
		/// These double arrays take the SafeDiv10 result without rounding, so fractional values
		/// survive.
		/// </summary>
		public double[] Phase_Times_And_Options_Yel_Clr = new double[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public double[] Phase_Times_And_Options_Red_Clr = new double[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public double[] Phase_Times_And_Options_Gap_Ext = new double[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public double[] Phase_Times_And_Options_Gap_Reduce_Min_Gap = new double[modelATMSIntegrationUnit.PhaseMax + 1 - 1];

		public int[] Phase_Times_And_Options_Gap_Reduce_Time_B4 = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];	// Seconds
		public int[] Phase_Times_And_Options_Gap_Reduce_Time_To = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[] Phase_Times_And_Options_Walk = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];					 // Seconds
		public int[] Phase_Times_And_Options_Ped_Clr = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1];

		/// <summary>
		/// SetOverlaps fills rows in the order the overlap entries were gathered, starting at row
		/// 0; rows past the last entry keep their earlier contents.
		/// </summary>
		public int[,] Overlap_Programming_Inc = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1, modelATMSIntegrationUnit.PhaseMax + 1 - 1];

		/// <summary>
		/// Pattern scalars are set by SetActCoordProperties or SetFreeProperties; the free path
		/// leaves Offset and Seqnc as they were.
		/// </summary>
		public int Patterns_Number;
		public int Patterns_Cycle;
		public int Patterns_Offset;
		public int Patterns_Split;
		public int Patterns_Seqnc;

		/// <summary>
		/// The row is the split number as is (not minus 1) and the column is phase id minus 1, so
		/// split 1, phase 2 lands at [1, 1].
		/// </summary>
		public int[,] Splits_Expanded_Coord_Phase = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1, modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[,] Splits_Expanded_Mode = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1, modelATMSIntegrationUnit.PhaseMax + 1 - 1];
		public int[,] Splits_Expanded_Time = new int[modelATMSIntegrationUnit.PhaseMax + 1 - 1, modelATMSIntegrationUnit.PhaseMax + 1 - 1];

		/// <summary>
		/// Indexed [ring, barrier, position], each 0 to 3, and copied from the time plan's table,
		/// which is 1-based.
		/// </summary>
		public short[,,] SynchroRingAndBarrier = new short[4 + 1 - 1, 4 + 1 - 1, 4 + 1 - 1];

		/// <summary>
		/// Nothing to set: every numeric field and array element starts at zero.
		/// </summary>
		public TATMSStaging()
		{
		}

		public string ToJSON()
		{
			string sReturn = String.Empty;

			// Joins name-value pairs with ",\r\n" and leaves no comma after the last one; scalars
			// pass an empty dimension string, 1-D arrays "32", 2-D arrays "32,32" and the ring
			// table "4,4,4". Key names here must match the names FromJSON looks up.
			sReturn = "{" + "\"Coordination_Modes_Plus_ForceOffMode\": " + JSONManualSerializerUnit.GetJSONFromVar(Coordination_Modes_Plus_ForceOffMode, "", TDataType.Int32Type) + ",\r\n" +
				"\"Pattern_Tran_CoorPhs_Off_Ref\": " + JSONManualSerializerUnit.GetJSONFromVar(Pattern_Tran_CoorPhs_Off_Ref, "", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Enable_P\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Enable_P, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Min_Recall\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Min_Recall, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Max_Recall\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Max_Recall, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Ped_Recall\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Ped_Recall, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Dual_Entry\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Dual_Entry, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Min_Grn\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Min_Grn, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Max_Split\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Max_Split, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Yel_Clr\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Yel_Clr, "32", TDataType.DoubleType) + ",\r\n" +
				"\"Phase_Times_And_Options_Red_Clr\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Red_Clr, "32", TDataType.DoubleType) + ",\r\n" +
				"\"Phase_Times_And_Options_Gap_Ext\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Ext, "32", TDataType.DoubleType) + ",\r\n" +
				"\"Phase_Times_And_Options_Gap_Reduce_Min_Gap\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Reduce_Min_Gap, "32", TDataType.DoubleType) + ",\r\n" +
				"\"Phase_Times_And_Options_Gap_Reduce_Time_B4\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Reduce_Time_B4, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Gap_Reduce_Time_To\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Reduce_Time_To, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Walk\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Walk, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Phase_Times_And_Options_Ped_Clr\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Ped_Clr, "32", TDataType.Int32Type) + ",\r\n" +
				"\"Overlap_Programming_Inc\": " + JSONManualSerializerUnit.GetJSONFromVar(Overlap_Programming_Inc, "32,32", TDataType.Int32Type) + ",\r\n" +
				"\"Patterns_Number\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Number, "", TDataType.Int32Type) + ",\r\n" +
				"\"Patterns_Cycle\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Cycle, "", TDataType.Int32Type) + ",\r\n" +
				"\"Patterns_Offset\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Offset, "", TDataType.Int32Type) + ",\r\n" +
				"\"Patterns_Split\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Split, "", TDataType.Int32Type) + ",\r\n" +
				"\"Patterns_Seqnc\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Seqnc, "", TDataType.Int32Type) + ",\r\n" +
				"\"Splits_Expanded_Coord_Phase\": " + JSONManualSerializerUnit.GetJSONFromVar(Splits_Expanded_Coord_Phase, "32,32", TDataType.Int32Type) + ",\r\n" +
				"\"Splits_Expanded_Time\": " + JSONManualSerializerUnit.GetJSONFromVar(Splits_Expanded_Time, "32,32", TDataType.Int32Type) + ",\r\n" +
				"\"SynchroRingAndBarrier\": " + JSONManualSerializerUnit.GetJSONFromVar(SynchroRingAndBarrier, "4,4,4", TDataType.Int16Type) + "\r\n" +

				"}";

			return sReturn;
		}

		/// <summary>
		/// Returns true only if parsing and every SetJSONToVar call finish without throwing.
		/// Otherwise it puts a prefixed exception message in errorMessage and returns false.
		/// errorMessage is cleared first, so on success it is empty.
		/// </summary>
		public bool FromJSON(string JsonString, ref string errorMessage)
		{
			bool functionReturnValue = false;
			Newtonsoft.Json.Linq.JObject jObj = new Newtonsoft.Json.Linq.JObject();

			errorMessage = String.Empty;

			jObj = new Newtonsoft.Json.Linq.JObject();
			try
			{
				// Parse throws on malformed text or on a root that is not an object, which lands
				// in the catch before any field is read.
				jObj = Newtonsoft.Json.Linq.JObject.Parse(JsonString);
				//use manual serializer for each field on this
				JSONManualSerializerUnit.SetJSONToVar(this, Coordination_Modes_Plus_ForceOffMode, "Coordination_Modes_Plus_ForceOffMode", "", TDataType.Int32Type, jObj);
				// Fields are read with the same names, dimension strings and types that ToJSON
				// writes; if a later call throws, values already handled by earlier calls are not
				// rolled back here.
				JSONManualSerializerUnit.SetJSONToVar(this, Pattern_Tran_CoorPhs_Off_Ref, "Pattern_Tran_CoorPhs_Off_Ref", "", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Enable_P, "Phase_Times_And_Options_Enable_P", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Min_Recall, "Phase_Times_And_Options_Min_Recall", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Max_Recall, "Phase_Times_And_Options_Max_Recall", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Ped_Recall, "Phase_Times_And_Options_Ped_Recall", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Dual_Entry, "Phase_Times_And_Options_Dual_Entry", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Min_Grn, "Phase_Times_And_Options_Min_Grn", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Max_Split, "Phase_Times_And_Options_Max_Split", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Yel_Clr, "Phase_Times_And_Options_Yel_Clr", "32", TDataType.DoubleType, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Red_Clr, "Phase_Times_And_Options_Red_Clr", "32", TDataType.DoubleType, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Gap_Ext, "Phase_Times_And_Options_Gap_Ext", "32", TDataType.DoubleType, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Gap_Reduce_Min_Gap, "Phase_Times_And_Options_Gap_Reduce_Min_Gap", "32", TDataType.DoubleType, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Gap_Reduce_Time_B4, "Phase_Times_And_Options_Gap_Reduce_Time_B4", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Gap_Reduce_Time_To, "Phase_Times_And_Options_Gap_Reduce_Time_To", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Walk, "Phase_Times_And_Options_Walk", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Phase_Times_And_Options_Ped_Clr, "Phase_Times_And_Options_Ped_Clr", "32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Overlap_Programming_Inc, "Overlap_Programming_Inc", "32,32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Patterns_Number, "Patterns_Number", "", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Patterns_Cycle, "Patterns_Cycle", "", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Patterns_Offset, "Patterns_Offset", "", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Patterns_Split, "Patterns_Split", "", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Patterns_Seqnc, "Patterns_Seqnc", "", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Splits_Expanded_Coord_Phase, "Splits_Expanded_Coord_Phase", "32,32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Splits_Expanded_Mode, "Splits_Expanded_Mode", "32,32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, Splits_Expanded_Time, "Splits_Expanded_Time", "32,32", TDataType.Int32Type, jObj);
				JSONManualSerializerUnit.SetJSONToVar(this, SynchroRingAndBarrier, "SynchroRingAndBarrier", "4,4,4", TDataType.Int16Type, jObj);
				functionReturnValue = true;
			}
			catch (Exception e)
			{
				// Every failure is reported under one prefix, followed by the exception's own
				// message.
				errorMessage = "Error importing ATMS.Now timing. " + e.Message;
				functionReturnValue = false;
			}
			finally
			{
				jObj = null;
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Fills this staging from node IntersectionNumber of aNet and returns an empty string on
		/// success, or one of the modelATMSIntegrationUnit error messages.
		/// </summary>
		public string PopulateFromSynchro(TCNetwork aNet, int IntersectionNumber)
		{
			string retVal = String.Empty;

			TCNode aNode = null;
			SynTimePlansUnit.TSTimePlan aTimePlan = null;
			eCoordinationMode aCoordMode = eCoordinationMode.cmFixed;

			aNode = aNet.nodes[IntersectionNumber];
			// Only nodes whose GetIntType returns 0 are staged; any other node gets
			// ErrorMsgNotSignalized and no field is touched.
			if (aNode.GetIntType(aNode) == 0)
			{
				//First, set all of the common settings besides timing
				aTimePlan = (SynTimePlansUnit.TSTimePlan)aNode.GetTimePlan();
				aCoordMode = aTimePlan.GetCoordinationMode();

				//Get the barrier reference settings
				for (int ring = 0; ring <= 3; ring++)
				{
					for (int barr = 0; barr <= 3; barr++)
					{
						for (int RingPos = 0; RingPos <= 3; RingPos++)
						{
							// Shifts from the source's 1-based indices to this array's 0-based
							// ones; for example, [0,1,2] receives source entry [1,2,3].
							SynchroRingAndBarrier[ring, barr, RingPos] = aTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[ring + 1, barr + 1, RingPos + 1];
						}
					}
				}

				//Sync up overlap groups
				SetOverlaps(aNode);

				// A control type that is coordinated, or 0, takes the coordinated path, and every
				// other type is staged as free. The ring table and overlaps are already written
				// before either path, even when an error message is returned.
				if ((aTimePlan.timePlanScenario.mTimePlanControlType == GrapHelpUnit.ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE) || (aTimePlan.timePlanScenario.mTimePlanControlType == 0))
				{
					// Only coordination mode 0 or cmFloat is accepted here; any other mode returns
					// ErrorMsgNotFixedOrFloat with no pattern or phase data.
					if ((aCoordMode == 0) || (aCoordMode == eCoordinationMode.cmFloat))
					{
						retVal = SetActCoordProperties(aNet, IntersectionNumber);
					}
					else
					{
						retVal = modelATMSIntegrationUnit.ErrorMsgNotFixedOrFloat;
					}
				}
				else
				{
					retVal = SetFreeProperties(aNet, IntersectionNumber);
				}
			}
			else
			{
				retVal = modelATMSIntegrationUnit.ErrorMsgNotSignalized;
			}

			return retVal;
		}

		/// <summary>
		/// True only when both cycle and split are nonzero; SetFreeProperties zeroes the cycle, so
		/// free-staged timing reports false.
		/// </summary>
		public bool IsCoordinated()
		{
			return Patterns_Cycle != 0 && Patterns_Split != 0;
		}

		/// <summary>
		/// Returns the indices of non-null entries in mTimePlanPhases in ascending order; callers
		/// treat each index as a 1-based phase id and subtract 1 for array slots.
		/// </summary>
		private List<int> GetActivePhases(TCTimePlan aTimePlan)
		{
			List<int> functionReturnValue = null;

			int i = 0;

			functionReturnValue = new List<int>();

			for (i = 0; i <= aTimePlan.timePlanScenario.mTimePlanPhases.Length - 1; i++)
			{
				if ((aTimePlan.timePlanScenario.mTimePlanPhases[i] != null) && !functionReturnValue.Contains(i))
				{
					functionReturnValue.Add(i);
				}
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Coordinated path: sets the mode and offset reference, then the pattern values, then the
		/// split row and phase options for each active phase. It returns the reference error text,
		/// or an empty string.
		/// </summary>
		private string SetActCoordProperties(TCNetwork aNet, int IntersectionNumber)
		{
			string functionReturnValue = String.Empty;

			List<int> ActivePhases = null;
			TCPhase aPhase = null;
			int PatNum = 0;
			int SplitNum = 0;

			TCNode aNode = aNet.nodes[IntersectionNumber];
			TCTimePlan aTimePlan = (SynTimePlansUnit.TSTimePlan)aNode.GetTimePlan();
			eCoordinationMode aCoordMode = aTimePlan.GetCoordinationMode();

			//Set the pattern and split numbers
			if (aNode.nodeScenario.mControllerPatternNumber == 0)
			{
				// A pattern number of 0 falls back to 1; the split number below gets the same
				// default.
				PatNum = 1;
			}
			else
			{
				PatNum = aNode.nodeScenario.mControllerPatternNumber;
			}
			if (aNode.nodeScenario.mControllerSplitNumber == 0)
			{
				SplitNum = 1;
			}
			else
			{
				SplitNum = aNode.nodeScenario.mControllerSplitNumber;
			}

			SetCoordination_Modes_Plus_ForceOffMode(aCoordMode);
			// If the reference position is not valid, the method returns here with the pattern and
			// phase fields untouched, but the force-off mode above is already set.
			functionReturnValue = SetActCoordReferenceTo(aTimePlan.timePlanScenario.RefPos);
			if (functionReturnValue == String.Empty)
			{
				//Pattern settings first
				Patterns_Number = PatNum;
				Patterns_Split = SplitNum;
				Patterns_Seqnc = 1;
				// Math.Round rounds halves to even by default, so a SafeDiv10 result of 92.5
				// becomes 92 and 93.5 becomes 94.
				Patterns_Cycle = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aTimePlan.timePlanScenario.mTimePlanCycle)));
				Patterns_Offset = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aTimePlan.GetTimePlanOffset())));

				ActivePhases = GetActivePhases(aTimePlan);
				try
				{
					foreach (int intersectionApproachId in ActivePhases)
					{
						aPhase = aTimePlan.timePlanScenario.mTimePlanPhases[intersectionApproachId];
						// Marks whether this phase is the time plan's reference phase, stored as
						// an integer via Convert.ToInt32, in the row of the current split.
						Splits_Expanded_Coord_Phase[SplitNum, intersectionApproachId - 1] = Convert.ToInt32(aTimePlan.timePlanScenario.IsRefPhase(intersectionApproachId));
						// The phase's maximum split is rounded into the split table for this split
						// number.
						Splits_Expanded_Time[SplitNum, intersectionApproachId - 1] = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aPhase.fmaxSplit)));
						Phase_Times_And_Options_Enable_P[intersectionApproachId - 1] = 1;

						SetPhaseOptions(aPhase, aTimePlan);
					}
				}
				finally
				{
					ActivePhases = null;
				}
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Free path: the cycle is zeroed, the pattern and split numbers are recorded, and each
		/// active phase gets its max split and options. It always returns an empty string.
		/// </summary>
		private string SetFreeProperties(TCNetwork aNet, int IntersectionNumber)
		{
			string functionReturnValue = String.Empty;

			TCPhase aPhase = null;
			List<int> ActivePhases = null;
			int SplitNum = 0;

			TCNode aNode = aNet.nodes[IntersectionNumber];
			TCTimePlan aTimePlan = (SynTimePlansUnit.TSTimePlan)aNode.GetTimePlan();
			// Unlike the coordinated path, the pattern number is copied without defaulting, so 0
			// stays 0.
			int PatNum = aNode.nodeScenario.mControllerPatternNumber;

			// Free operations won't have a pattern cycle length
			Patterns_Cycle = 0;

			if (aNode.nodeScenario.mControllerSplitNumber == 0)
			{
				SplitNum = 1;
			}
			else
			{
				SplitNum = aNode.nodeScenario.mControllerSplitNumber;
			}

			// Pattern settings first
			Patterns_Number = PatNum;
			Patterns_Split = SplitNum;

			ActivePhases = GetActivePhases(aTimePlan);
			try
			{
				foreach (int intersectionApproachId in ActivePhases)
				{
					aPhase = aTimePlan.timePlanScenario.mTimePlanPhases[intersectionApproachId];
					Phase_Times_And_Options_Enable_P[intersectionApproachId - 1] = 1;

					// Free operation stores the maximum split per phase here instead of in
					// Splits_Expanded_Time.
					Phase_Times_And_Options_Max_Split[intersectionApproachId - 1] = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aPhase.fmaxSplit)));

					SetPhaseOptions(aPhase, aTimePlan);
				}
			}
			finally
			{
				ActivePhases = null;
			}

			return functionReturnValue;
		}

		private void SetCoordination_Modes_Plus_ForceOffMode(eCoordinationMode aCoordMode)
		{
			// Maps the four listed modes to 0 to 3; any other value leaves the field as it was.
			switch (aCoordMode)
			{
				case eCoordinationMode.cmNone:
					Coordination_Modes_Plus_ForceOffMode = 0;
					break;
				case eCoordinationMode.cmCustom:
					Coordination_Modes_Plus_ForceOffMode = 1;
					break;
				case eCoordinationMode.cmFloat:
					Coordination_Modes_Plus_ForceOffMode = 2;
					break;
				case eCoordinationMode.cmFixed:
					Coordination_Modes_Plus_ForceOffMode = 3;
					break;
			}
		}

		/// <summary>
		/// Copies one phase's times, pedestrian values, dual entry and recall flag into its slot.
		/// The slot comes from aPhase.mPhaseId, not from the caller's list index.
		/// </summary>
		private void SetPhaseOptions(TCPhase aPhase, TCTimePlan aTimePlan)
		{
			int IntersectionApproachId = 0;
			SIM_RecallTypeEnum RecallMode = SIM_RecallTypeEnum.NO_RECALL;

			// Furthermore, we need to note ATMS start
			// indexing at 1 and Synchro starts at 0...
			IntersectionApproachId = aPhase.mPhaseId;
			
			// Set all of the phase settings
			Phase_Times_And_Options_Min_Grn[IntersectionApproachId - 1] = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aPhase.mPhaseMinGreen)));
			// The clearance and gap values are stored unrounded in the double arrays.
			Phase_Times_And_Options_Yel_Clr[IntersectionApproachId - 1] = modelATMSIntegrationUnit.SafeDiv10(aPhase.mPhaseYellowTime);
			Phase_Times_And_Options_Red_Clr[IntersectionApproachId - 1] = modelATMSIntegrationUnit.SafeDiv10(aPhase.mPhaseAllRedtime);
			Phase_Times_And_Options_Gap_Ext[IntersectionApproachId - 1] = modelATMSIntegrationUnit.SafeDiv10(aPhase.mVehicleExtension10);
			Phase_Times_And_Options_Gap_Reduce_Min_Gap[IntersectionApproachId - 1] = modelATMSIntegrationUnit.SafeDiv10(aPhase.mMinimumGap10);
			Phase_Times_And_Options_Gap_Reduce_Time_B4[IntersectionApproachId - 1] = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aPhase.mTimeBeforeReduce)));
			Phase_Times_And_Options_Gap_Reduce_Time_To[IntersectionApproachId - 1] = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aPhase.mTimeToReduce)));
			// Pedestrian times are written only for pedestrian phases; other phases get 0 for walk
			// and pedestrian clear.
			if (aPhase.mIsPedestrianPhase == true)
			{
				Phase_Times_And_Options_Walk[IntersectionApproachId - 1] = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aPhase.mWalkTime)));
				Phase_Times_And_Options_Ped_Clr[IntersectionApproachId - 1] = (int)Math.Round(Convert.ToDouble(modelATMSIntegrationUnit.SafeDiv10(aPhase.mFlashDontWalkTime)));
			}
			else
			{
				Phase_Times_And_Options_Walk[IntersectionApproachId - 1] = 0;
				Phase_Times_And_Options_Ped_Clr[IntersectionApproachId - 1] = 0;
			}
			Phase_Times_And_Options_Dual_Entry[IntersectionApproachId - 1] = Convert.ToInt32(aPhase.mPhaseDualEntry);

			// Get the recall mode
			RecallMode = aTimePlan.GetRecall(IntersectionApproachId);
			// Recall flags are only ever set to 1, never cleared, and COORD_RECALL is mapped to
			// max recall. NO_RECALL and any unlisted value leave all three flags as they were.
			switch (RecallMode)
			{
				case SIM_RecallTypeEnum.MIN_RECALL:
					Phase_Times_And_Options_Min_Recall[IntersectionApproachId - 1] = 1;
					break;
				case SIM_RecallTypeEnum.MAX_RECALL:
					Phase_Times_And_Options_Max_Recall[IntersectionApproachId - 1] = 1;
					break;
				case SIM_RecallTypeEnum.PED_RECALL:
					Phase_Times_And_Options_Ped_Recall[IntersectionApproachId - 1] = 1;
					break;
				case SIM_RecallTypeEnum.COORD_RECALL:
					Phase_Times_And_Options_Max_Recall[IntersectionApproachId - 1] = 1;
					break;
				case SIM_RecallTypeEnum.COORD_MIN_RECALL:
					//min recall isn't on all assigned cycles, but is the closest match
					Phase_Times_And_Options_Min_Recall[IntersectionApproachId - 1] = 1;
					break;
			}
		}

		/// <summary>
		/// Accepts only a first-green or yellow reference and returns the invalid-reference message
		/// for anything else, leaving Pattern_Tran_CoorPhs_Off_Ref unchanged.
		/// </summary>
		private string SetActCoordReferenceTo(GrapHelpUnit.eRefPos aRefTo)
		{
			string functionReturnValue = String.Empty;

			functionReturnValue = String.Empty;
			if (aRefTo == GrapHelpUnit.eRefPos.refFirstGreen)
			{
				Pattern_Tran_CoorPhs_Off_Ref = 0;
			}
			else if (aRefTo == GrapHelpUnit.eRefPos.refYellow)
			{
				Pattern_Tran_CoorPhs_Off_Ref = 1;
			}
			else
			{
				functionReturnValue = modelATMSIntegrationUnit.ErrorMsgReferenceToNotValid;
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Collects overlap entries from every non-null lane group of every non-null approach, then
		/// writes them row by row into Overlap_Programming_Inc.
		/// </summary>
		private void SetOverlaps(TCNode aNode)
		{
			int count = 0;

			//First, gather all the potential overlaps
			List<int[]> subOverlaps = new List<int[]>();
			foreach (TCApproach aApproach in aNode.mApproachs)
			{
				if (aApproach != null)
				{
					foreach (TCLaneGroup aLaneGroup in aApproach.lngrps)
					{
						if (aLaneGroup != null)
						{
							// Both row 0 and row 1 of each lane group's control phase ids are
							// passed, adding to the shared subOverlaps list.
							modelATMSIntegrationUnit.SetOverlapForArray(aLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), subOverlaps);
							modelATMSIntegrationUnit.SetOverlapForArray(aLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), subOverlaps);
						}
					}
				}
			}

			//Now populate Overlap_Programming_Inc
			count = 0;
			foreach (int[] subOverlaps1 in subOverlaps)
			{
				// Each gathered entry becomes one row, in the order the approaches and lane groups
				// were visited.
				Overlap_Programming_Inc.SetRow(count, subOverlaps1);
				count++;
			}
		}
	}
}
