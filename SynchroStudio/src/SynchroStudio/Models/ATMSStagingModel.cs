/*
 * Stages one intersection's signal timing from a Synchro network in flat arrays that are keyed by
 * phase, and converts those arrays to and from JSON text. PopulateFromSynchro is the entry point.
 * It validates the node, copies the ring-and-barrier table and the overlaps, and then takes either
 * the coordinated branch (SetActCoordProperties) or the free branch (SetFreeProperties). Both
 * branches walk the plan's active phases and call SetPhaseOptions for each one. All state lives in
 * public fields that are only ever assigned and never cleared, so a reused instance keeps earlier
 * values. ToJSON and FromJSON pass each field, together with its name as the JSON key, through
 * JSONManualSerializerUnit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using CoreLaneGroup = SynchroStudioCore.Models.V12.Core.CoreLaneGroup;
using CoreNetwork = SynchroStudioCore.Models.V12.Core.CoreNetwork;
using CoreNode = SynchroStudioCore.Models.V12.Core.CoreNode;
using CorePhase = SynchroStudioCore.Models.V12.Core.CorePhase;
using CoreTimePlan = SynchroStudioCore.Models.V12.Core.CoreTimePlan;



namespace SynchroStudio.Models
{
    /// <summary>
    /// Every field starts at zero. The array fields are sized from ATMSIntegrationModel.PhaseMax
    /// and are indexed by phase number minus one, so phase 1 lives at index 0.
    /// </summary>
    public class ATMSStagingModel
    {
        /// <summary>
        /// Coordination mode code written by SetCoordination_Modes_Plus_ForceOffMode: 0 for none, 1
        /// for custom, 2 for float and 3 for fixed. The coordinated branch only reaches that method
        /// with float or fixed, so it stores 2 or 3 there.
        /// </summary>
        public int Coordination_Modes_Plus_ForceOffMode;
        /// <summary>
        /// Offset reference code written by SetActCoordReferenceTo: 0 for first green and 1 for
        /// yellow. Any other reference leaves it unchanged and produces an error instead.
        /// </summary>
        public int Pattern_Tran_CoorPhs_Off_Ref;
        /// <summary>
        /// In the coordinated branch a controller pattern number of 0 is stored as 1. The free
        /// branch copies the raw number, so it can stay 0.
        /// </summary>
        public int Patterns_Number;
        /// <summary>
        /// Whole cycle obtained by rounding SafeDiv10 of the plan cycle. The free branch forces it
        /// to 0, which makes IsCoordinated return false.
        /// </summary>
        public int Patterns_Cycle;
        /// <summary>
        /// Rounded offset, written only by the coordinated branch.
        /// </summary>
        public int Patterns_Offset;
        /// <summary>
        /// Split number, at least 1 in both branches. It also selects the row of the
        /// Splits_Expanded arrays.
        /// </summary>
        public int Patterns_Split;
        /// <summary>
        /// Sequence number. It is set to 1 only by the coordinated branch.
        /// </summary>
        public int Patterns_Seqnc;
        /// <summary>
        /// Per-phase enable flag, set to 1 for each phase present in the time plan. Flags are never
        /// reset to 0.
        /// </summary>
        public int[] Phase_Times_And_Options_Enable_P = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        /// <summary>
        /// Recall flags (this and the next two) are set to 1 by SetPhaseOptions according to the
        /// plan's recall type, and are never cleared.
        /// </summary>
        public int[] Phase_Times_And_Options_Min_Recall = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[] Phase_Times_And_Options_Max_Recall = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[] Phase_Times_And_Options_Ped_Recall = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[] Phase_Times_And_Options_Dual_Entry = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        /// <summary>
        /// Minimum green, rounded to a whole number.
        /// </summary>
        public int[] Phase_Times_And_Options_Min_Grn = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        /// <summary>
        /// Written only by the free branch. The coordinated branch stores its split times in
        /// Splits_Expanded_Time instead.
        /// </summary>
        public int[] Phase_Times_And_Options_Max_Split = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        /// <summary>
        /// Yellow clearance, red clearance and gap extension are kept as the unrounded doubles
        /// returned by SafeDiv10.
        /// </summary>
        public double[] Phase_Times_And_Options_Yel_Clr = new double[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public double[] Phase_Times_And_Options_Red_Clr = new double[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public double[] Phase_Times_And_Options_Gap_Ext = new double[ATMSIntegrationModel.PhaseMax - 1 + 1];

        /// <summary>
        /// Minimum gap stays a double, while the two gap-reduction times that follow are rounded to
        /// whole numbers.
        /// </summary>
        public double[] Phase_Times_And_Options_Gap_Reduce_Min_Gap = new double[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[] Phase_Times_And_Options_Gap_Reduce_Time_B4 = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[] Phase_Times_And_Options_Gap_Reduce_Time_To = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];

        /// <summary>
        /// Walk and pedestrian clearance times, rounded. Both are zero for phases that are not
        /// pedestrian phases.
        /// </summary>
        public int[] Phase_Times_And_Options_Walk = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[] Phase_Times_And_Options_Ped_Clr = new int[ATMSIntegrationModel.PhaseMax - 1 + 1];
        /// <summary>
        /// Overlap rows, filled in list order by SetOverlaps starting at row 0. Rows beyond the
        /// collected count keep their earlier contents.
        /// </summary>
        public int[,] Overlap_Programming_Inc = new int[ATMSIntegrationModel.PhaseMax - 1 + 1, ATMSIntegrationModel.PhaseMax - 1 + 1];
        /// <summary>
        /// Indexed as [split number, phase - 1]. Because the split number is used unchanged, split
        /// 1 fills row 1 and row 0 stays zero.
        /// </summary>
        public int[,] Splits_Expanded_Coord_Phase = new int[ATMSIntegrationModel.PhaseMax - 1 + 1, ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[,] Splits_Expanded_Mode = new int[ATMSIntegrationModel.PhaseMax - 1 + 1, ATMSIntegrationModel.PhaseMax - 1 + 1];
        public int[,] Splits_Expanded_Time = new int[ATMSIntegrationModel.PhaseMax - 1 + 1, ATMSIntegrationModel.PhaseMax - 1 + 1];
        /// <summary>
        /// Ring, barrier and position table copied with zero-based indexes from the time plan's
        /// one-based table.
        /// </summary>
        public short[,,] SynchroRingAndBarrier = new short[4, 4, 4];


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Converts this object to a json. </summary>
        /// <returns>   This object as a System.String. </returns>
        // -------------------------------------------------------------------------------------------------
        public string ToJSON()
        {
            string jsonString = string.Empty;

            // Builds the object by hand: each key is the field name, and each value comes from
            // GetJSONFromVar with a dimension string (empty for scalars) and an element type.
            // Entries are joined by a comma and CRLF, and the last entry has no trailing comma, so
            // adding a field means also moving that comma.
            string funcResult = "{" +
                "\"Coordination_Modes_Plus_ForceOffMode\": " + JSONManualSerializerUnit.GetJSONFromVar(Coordination_Modes_Plus_ForceOffMode, string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Pattern_Tran_CoorPhs_Off_Ref\": " + JSONManualSerializerUnit.GetJSONFromVar(Pattern_Tran_CoorPhs_Off_Ref, string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Enable_P\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Enable_P, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Min_Recall\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Min_Recall, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Max_Recall\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Max_Recall, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Ped_Recall\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Ped_Recall, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Dual_Entry\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Dual_Entry, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Min_Grn\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Min_Grn, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Max_Split\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Max_Split, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Yel_Clr\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Yel_Clr, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble) + ",\r\n" +
                "\"Phase_Times_And_Options_Red_Clr\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Red_Clr, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble) + ",\r\n" +
                "\"Phase_Times_And_Options_Gap_Ext\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Ext, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble) + ",\r\n" +
                "\"Phase_Times_And_Options_Gap_Reduce_Min_Gap\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Reduce_Min_Gap, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble) + ",\r\n" +

                "\"Phase_Times_And_Options_Gap_Reduce_Time_B4\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Reduce_Time_B4, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Gap_Reduce_Time_To\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Gap_Reduce_Time_To, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +

                "\"Phase_Times_And_Options_Walk\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Walk, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Phase_Times_And_Options_Ped_Clr\": " + JSONManualSerializerUnit.GetJSONFromVar(Phase_Times_And_Options_Ped_Clr, "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Overlap_Programming_Inc\": " + JSONManualSerializerUnit.GetJSONFromVar(Overlap_Programming_Inc, "32,32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +

                "\"Patterns_Number\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Number, string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Patterns_Cycle\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Cycle, string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Patterns_Offset\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Offset, string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Patterns_Split\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Split, string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Patterns_Seqnc\": " + JSONManualSerializerUnit.GetJSONFromVar(Patterns_Seqnc, string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +

                "\"Splits_Expanded_Coord_Phase\": " + JSONManualSerializerUnit.GetJSONFromVar(Splits_Expanded_Coord_Phase, "32,32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +
                "\"Splits_Expanded_Time\": " + JSONManualSerializerUnit.GetJSONFromVar(Splits_Expanded_Time, "32,32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger) + ",\r\n" +

                "\"SynchroRingAndBarrier\": " + JSONManualSerializerUnit.GetJSONFromVar(SynchroRingAndBarrier, "4,4,4", SynchroStudioCore.Common.SupportClasses.TDataType.jdtSmallInt) + "\r\n" +



                "}";
            // The text is returned as built; nothing here parses it back to check it.
            return funcResult;

        }

        // -------------------------------------------------------------------------------------------------
        /// <summary>   Populates this object from a json. </summary>
        /// <param name="JsonString">       The json string. </param>
        /// <param name="errorMessage">     [out] Message describing the error. </param>
        /// <returns>   True if it succeeds, false if it fails. </returns>
        // -------------------------------------------------------------------------------------------------
        public bool FromJSON(string JsonString, ref string errorMessage)
        {
            // Stays false unless every step in the try block completes.
            bool funcSuccess = false;
            JObject aJOBjtest = new JObject();

            try
            {
                // Cleared first, so a successful call always leaves the caller's message empty.
                errorMessage = String.Empty;

                aJOBjtest = new JObject();

                // Malformed text makes JObject.Parse throw, which lands in the catch below before
                // any field has been touched.
                aJOBjtest = JObject.Parse(JsonString);

                // Each call receives the owning object, the field's current value, its name (used
                // as the JSON key), a dimension string and an element type, matching the arguments
                // ToJSON uses for the same field.
                JSONManualSerializerUnit.SetJSONToVar(this, this.Coordination_Modes_Plus_ForceOffMode, nameof(Coordination_Modes_Plus_ForceOffMode), string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Pattern_Tran_CoorPhs_Off_Ref, nameof(Pattern_Tran_CoorPhs_Off_Ref), string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                
                // One-dimensional phase arrays use the dimension string "32", the same one ToJSON
                // writes.
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Enable_P, nameof(Phase_Times_And_Options_Enable_P), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Min_Recall, nameof(Phase_Times_And_Options_Min_Recall), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Max_Recall, nameof(Phase_Times_And_Options_Max_Recall), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Ped_Recall, nameof(Phase_Times_And_Options_Ped_Recall), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Dual_Entry, nameof(Phase_Times_And_Options_Dual_Entry), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Min_Grn, nameof(Phase_Times_And_Options_Min_Grn), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Max_Split, nameof(Phase_Times_And_Options_Max_Split), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Yel_Clr, nameof(Phase_Times_And_Options_Yel_Clr), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Red_Clr, nameof(Phase_Times_And_Options_Red_Clr), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Gap_Ext, nameof(Phase_Times_And_Options_Gap_Ext), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Gap_Reduce_Min_Gap, nameof(Phase_Times_And_Options_Gap_Reduce_Min_Gap), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtDouble, aJOBjtest);

                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Gap_Reduce_Time_B4, nameof(Phase_Times_And_Options_Gap_Reduce_Time_B4), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Gap_Reduce_Time_To, nameof(Phase_Times_And_Options_Gap_Reduce_Time_To), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);

                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Walk, nameof(Phase_Times_And_Options_Walk), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Phase_Times_And_Options_Ped_Clr, nameof(Phase_Times_And_Options_Ped_Clr), "32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                // Two-dimensional arrays use "32,32".
                JSONManualSerializerUnit.SetJSONToVar(this, this.Overlap_Programming_Inc, nameof(Overlap_Programming_Inc), "32,32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);

                JSONManualSerializerUnit.SetJSONToVar(this, this.Patterns_Number, nameof(Patterns_Number), string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Patterns_Cycle, nameof(Patterns_Cycle), string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Patterns_Offset, nameof(Patterns_Offset), string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Patterns_Split, nameof(Patterns_Split), string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Patterns_Seqnc, nameof(Patterns_Seqnc), string.Empty, SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);

                JSONManualSerializerUnit.SetJSONToVar(this, this.Splits_Expanded_Coord_Phase, nameof(Splits_Expanded_Coord_Phase), "32,32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Splits_Expanded_Mode, nameof(Splits_Expanded_Mode), "32,32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);
                JSONManualSerializerUnit.SetJSONToVar(this, this.Splits_Expanded_Time, nameof(Splits_Expanded_Time), "32,32", SynchroStudioCore.Common.SupportClasses.TDataType.jdtInteger, aJOBjtest);


                // "4,4,4" matches the declared shape of SynchroRingAndBarrier, and the jdtSmallInt
                // type matches its short elements.
                JSONManualSerializerUnit.SetJSONToVar(this, this.SynchroRingAndBarrier, nameof(SynchroRingAndBarrier), "4,4,4", SynchroStudioCore.Common.SupportClasses.TDataType.jdtSmallInt, aJOBjtest);

                // Reached only if no parse or set call threw.
                funcSuccess = true;
            }
            catch (Exception ex)
            {
                // The exception text is appended to a fixed prefix. Fields handled before the
                // failing call keep whatever those calls wrote, so the object can be partly
                // loaded.
                errorMessage = "Error importing ATMS.Now timing. " + ex.Message;
                funcSuccess = false;
            }

            return funcSuccess;

        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Populates the given Synchro network. </summary>
        /// <param name="aNet">             [in,out] The network. </param>
        /// <param name="IntersectionNumber">   The intersection number. </param>
        /// <returns>   System.String containing an error message </returns>
        // -------------------------------------------------------------------------------------------------
        public string PopulateFromSynchro(CoreNetwork aNet, int IntersectionNumber)
        {
            // Every branch below assigns this, so the method returns either an error message or
            // the empty string from a property setter.
            string funcResult = null;
            string tempErrorMessage = String.Empty;
            CoreNode aNode;
            SynchroStudioCore.Synchro.SynTimePlan aTimePlan;
            SynchroStudioCore.Common.SupportClasses.eCoordinationMode aCoordinationMode;
            CoreNetwork aSynCore = aNet;

            aCoordinationMode = SynchroStudioCore.Common.SupportClasses.eCoordinationMode.cmFixed;

            // IntersectionNumber indexes nodes directly. This method has no try/catch, so an
            // invalid index, or any exception from the helpers, reaches the caller.
            aNode = aSynCore.nodes[IntersectionNumber];

            // Only an intersection type of 1 is processed. Any other type returns
            // ErrorMsgNotSignalized and leaves every field as it was.
            if (aNode.GetIntType(aNode) == 1)
            {
                aTimePlan = (SynchroStudioCore.Synchro.SynTimePlan)aNode.GetTimePlan();
                aCoordinationMode = aTimePlan.GetCoordinationMode();

                // The source table is indexed from 1, so each index is shifted by one. For
                // example, SynchroRingAndBarrier[0,2,1] takes mTimePlaneBarRingPosPhases[1,3,2],
                // and each value is cast to short.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            SynchroRingAndBarrier[i, j, k] = (short)aTimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[i + 1, j + 1, k + 1];
                        }
                    }
                }

                // Ring-and-barrier data and overlaps are written before the control type is
                // checked, so they are filled even when an error message is returned below.
                SetOverlaps(aNode);

                // Coordinated-actuated and pretimed controllers take the coordinated branch. Every
                // other control type is staged as free running, whatever its coordination mode.
                if (aTimePlan.timePlanScenario.mTimePlanControlType == SynchroStudioCore.Common.SupportClasses.ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE || aTimePlan.timePlanScenario.mTimePlanControlType == SynchroStudioCore.Common.SupportClasses.ControlTypeEnum.PRETIMED_CONTROLLER_TYPE)
                {
                    // Only fixed and float modes can be staged as coordinated.
                    if (aCoordinationMode == SynchroStudioCore.Common.SupportClasses.eCoordinationMode.cmFixed || aCoordinationMode == SynchroStudioCore.Common.SupportClasses.eCoordinationMode.cmFloat)
                    {
                        funcResult = SetActCoordProperties(aNet, IntersectionNumber);
                    }

                    else
                    {
                        // Any other coordination mode is rejected here without touching the
                        // pattern or phase fields.
                        funcResult = ATMSIntegrationModel.ErrorMsgNotFixedOrFloat;
                    }
                }

                else
                {

                    // Free running: the cycle is zeroed and per-phase max splits are used instead
                    // of split rows.
                    funcResult = SetFreeProperties(aNet, IntersectionNumber);
                }
            }

            else
            {
                funcResult = ATMSIntegrationModel.ErrorMsgNotSignalized;
            }

            return funcResult;
        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Determines if this object is coordinated. </summary>
        /// <returns>   True if coordinated, false if not. </returns>
        // -------------------------------------------------------------------------------------------------
        public bool IsCoordinated()
        {
            // Coordinated means both a nonzero cycle and a nonzero split number. The free branch
            // sets the cycle to 0, so it always reads as not coordinated afterward.
            return Patterns_Cycle != 0 && Patterns_Split != 0;
        }

        // -------------------------------------------------------------------------------------------------
        /// <summary>   Gets the active phases. </summary>
        /// <param name="aTimePlan">    [in,out] The time plan. </param>
        /// <returns>   The active phases. </returns>
        // -------------------------------------------------------------------------------------------------
        private List<int> GetActivePhases(CoreTimePlan aTimePlan)
        {
            // Collects, in ascending order, the index of each non-null slot in mTimePlanPhases.
            // Callers treat each index as a one-based phase number and write to index - 1, so
            // phases are expected from slot 1 upward.
            List<int> ActPhases;
            int i = 0;
            ActPhases = new List<int>();
            for (i = 0; i <= aTimePlan.timePlanScenario.mTimePlanPhases.Length - 1; i++)
            {
                if (aTimePlan.timePlanScenario.mTimePlanPhases[i] != null)
                {
                    if (!ActPhases.Contains(i))
                    {
                        ActPhases.Add(i);
                    }
                }

            }

            return ActPhases;
        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Sets an actuated coordination properties. </summary>
        /// <param name="aNet">             [in,out] The network. </param>
        /// <param name="IntersectionNumber">   The intersection number. </param>
        /// <returns>   A System.String. </returns>
        // -------------------------------------------------------------------------------------------------
        private string SetActCoordProperties(CoreNetwork aNet, int IntersectionNumber)
        {

            List<int> ActPhases;
            CoreNetwork aSynNet = aNet;
            CoreNode aNode = aSynNet.nodes[IntersectionNumber];
            CoreTimePlan aTimePlan = (SynchroStudioCore.Synchro.SynTimePlan)aNode.GetTimePlan();
            SynchroStudioCore.Common.SupportClasses.eCoordinationMode aCoordMode = aTimePlan.GetCoordinationMode();
            CorePhase aPhase;
            string ErrorMessage = null;
            int aPattern;
            int aSplit;

            // A pattern number of 0 is replaced by 1, so the coordinated branch never stages
            // pattern 0.
            if (aNode.nodeScenario.mControllerPatternNumber == 0)
            {
                aPattern = 1;
            }
            else
            {
                aPattern = aNode.nodeScenario.mControllerPatternNumber;
            }

            // A split number of 0 is replaced by 1. This value then picks the row in
            // Splits_Expanded_Coord_Phase and Splits_Expanded_Time, so it must stay below the
            // arrays' first dimension or the writes throw.
            if (aNode.nodeScenario.mControllerSplitNumber == 0)
            {
                aSplit = 1;
            }
            else
            {
                aSplit = aNode.nodeScenario.mControllerSplitNumber;
            }


            // The mode code is written before the reference check, so it is kept even if the
            // reference check fails.
            SetCoordination_Modes_Plus_ForceOffMode(aCoordMode);
            // Returns the empty string when the offset reference is first green or yellow,
            // otherwise ErrorMsgReferenceToNotValid.
            ErrorMessage = SetActCoordReferenceTo(aTimePlan.timePlanScenario.RefPos);

            // On a bad reference, the pattern, split and phase fields are left unchanged and the
            // error is returned.
            if (ErrorMessage == String.Empty)
            {
                Patterns_Number = aPattern;
                Patterns_Split = aSplit;
                Patterns_Seqnc = 1;
                // MidpointRounding.ToEven sends halves to the even neighbour. If SafeDiv10 yields
                // 92.5 the cycle becomes 92, and 93.5 becomes 94.
                Patterns_Cycle = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aTimePlan.timePlanScenario.mTimePlanCycle)), MidpointRounding.ToEven);
                // The offset comes from GetTimePlanOffset, rounded the same way as the cycle.
                Patterns_Offset = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aTimePlan.GetTimePlanOffset())), MidpointRounding.ToEven);

                // Iterated in ascending slot order. Each slot index i is used as the phase number.
                ActPhases = GetActivePhases(aTimePlan);
                try
                {
                    foreach (int i in ActPhases)
                    {
                        aPhase = aTimePlan.timePlanScenario.mTimePlanPhases[i];
                        // The IsRefPhase result for phase i, converted with Convert.ToInt32, marks
                        // the coordinated phase in this split's row.
                        Splits_Expanded_Coord_Phase[aSplit, i - 1] = Convert.ToInt32(aTimePlan.timePlanScenario.IsRefPhase(i));
                        // The max split is rounded the same way as the cycle and stored in the
                        // split row rather than in Phase_Times_And_Options_Max_Split.
                        Splits_Expanded_Time[aSplit, i - 1] = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aPhase.fmaxSplit)), MidpointRounding.ToEven);
                        Phase_Times_And_Options_Enable_P[i - 1] = 1;
                        // SetPhaseOptions indexes by the phase's own mPhaseId, not by the slot
                        // index i used on the lines above.
                        SetPhaseOptions(aPhase, aTimePlan);
                    }
                }
                finally
                {
                    ActPhases = null;
                }

            }

            return ErrorMessage;
        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Sets a free properties. </summary>
        /// <param name="aNet">             [in,out] The network. </param>
        /// <param name="IntersectionNumber">   The intersection number. </param>
        /// <returns>   A System.String. </returns>
        // -------------------------------------------------------------------------------------------------
        private string SetFreeProperties(CoreNetwork aNet, int IntersectionNumber)
        {
            CoreNetwork aSynNet = aNet;
            CoreNode aNode = aSynNet.nodes[IntersectionNumber];
            CoreTimePlan aTimePlan = (SynchroStudioCore.Synchro.SynTimePlan)aNode.GetTimePlan();
            CorePhase aPhase;
            List<int> ActPhases;
            string ErrorMessage = string.Empty;
            // Taken unchanged, so a pattern number of 0 stays 0 here, unlike the coordinated
            // branch.
            int aPattern = aNode.nodeScenario.mControllerPatternNumber;
            // Zeroing the cycle is what makes IsCoordinated report false. Offset, sequence,
            // reference and mode codes are not written by this branch.
            Patterns_Cycle = 0;
            int aSplit;

            // The split number still defaults to 1, although this branch only stores it and uses
            // no split rows.
            if (aNode.nodeScenario.mControllerSplitNumber == 0)
            {
                aSplit = 1;
            }
            else
            {
                aSplit = aNode.nodeScenario.mControllerSplitNumber;
            }

            Patterns_Number = aPattern;
            Patterns_Split = aSplit;
            ActPhases = GetActivePhases(aTimePlan);
            try
            {
                foreach (int i in ActPhases)
                {
                    aPhase = aTimePlan.timePlanScenario.mTimePlanPhases[i];
                    Phase_Times_And_Options_Enable_P[i - 1] = 1;
                    // The rounded max split goes into the per-phase array, indexed by slot number
                    // minus one.
                    Phase_Times_And_Options_Max_Split[i - 1] = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aPhase.fmaxSplit)), MidpointRounding.ToEven);
                    SetPhaseOptions(aPhase, aTimePlan);
                }
            }
            finally
            {
                ActPhases = null;
            }

            // Always the empty string here, since nothing in this branch produces a message.
            return ErrorMessage;
        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Sets a coordination mode plus force off mode. </summary>
        /// <param name="aCoordMode">   The coordinate mode. </param>
        // -------------------------------------------------------------------------------------------------
        private void SetCoordination_Modes_Plus_ForceOffMode(SynchroStudioCore.Common.SupportClasses.eCoordinationMode aCoordMode)
        {
            // Coordination modes outside these four cases leave the field unchanged.
            switch (aCoordMode)
            {
                case SynchroStudioCore.Common.SupportClasses.eCoordinationMode.cmNone:
                    {
                        Coordination_Modes_Plus_ForceOffMode = 0;
                        break;
                    }

                case SynchroStudioCore.Common.SupportClasses.eCoordinationMode.cmCustom:
                    {
                        Coordination_Modes_Plus_ForceOffMode = 1;
                        break;
                    }

                case SynchroStudioCore.Common.SupportClasses.eCoordinationMode.cmFloat:
                    {
                        Coordination_Modes_Plus_ForceOffMode = 2;
                        break;
                    }

                case SynchroStudioCore.Common.SupportClasses.eCoordinationMode.cmFixed:
                    {
                        Coordination_Modes_Plus_ForceOffMode = 3;
                        break;
                    }
            }
        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Sets the phase options. </summary>
        /// <param name="aPhase">       [in,out] The phase. </param>
        /// <param name="aTimePlan">    [in,out] The time plan. </param>
        // -------------------------------------------------------------------------------------------------
        private void SetPhaseOptions(CorePhase aPhase, CoreTimePlan aTimePlan)
        {
            int currPhase = 0;
            SynchroStudioCore.Common.SupportClasses.SIM_RecallTypeEnum aRecall;
            // The phase's own id picks the array slot. An id of 0, or one above PhaseMax, makes
            // the writes below throw.
            currPhase = aPhase.mPhaseId;
            // SafeDiv10 values that become whole seconds are rounded half to even. For example,
            // 4.5 stores 4 and 5.5 stores 6.
            Phase_Times_And_Options_Min_Grn[currPhase - 1] = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aPhase.mPhaseMinGreen)), MidpointRounding.ToEven);
            // The clearance, extension and minimum-gap values on this and the next lines keep
            // their fractional part.
            Phase_Times_And_Options_Yel_Clr[currPhase - 1] = ATMSIntegrationModel.SafeDiv10(aPhase.mPhaseYellowTime);

            Phase_Times_And_Options_Red_Clr[currPhase - 1] = ATMSIntegrationModel.SafeDiv10(aPhase.mPhaseAllRedtime);
            Phase_Times_And_Options_Gap_Ext[currPhase - 1] = ATMSIntegrationModel.SafeDiv10(aPhase.mVehicleExtension10);
            Phase_Times_And_Options_Gap_Reduce_Min_Gap[currPhase - 1] = ATMSIntegrationModel.SafeDiv10(aPhase.mMinimumGap10);
            // Time-before-reduce and time-to-reduce are rounded to whole numbers, unlike the
            // minimum gap.
            Phase_Times_And_Options_Gap_Reduce_Time_B4[currPhase - 1] = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aPhase.mTimeBeforeReduce)), MidpointRounding.ToEven);
            Phase_Times_And_Options_Gap_Reduce_Time_To[currPhase - 1] = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aPhase.mTimeToReduce)), MidpointRounding.ToEven);


            // Pedestrian timings are copied only for pedestrian phases. Other phases get zero walk
            // and zero clearance.
            if (aPhase.mIsPedestrianPhase)
            {
                Phase_Times_And_Options_Walk[currPhase - 1] = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aPhase.mWalkTime)), MidpointRounding.ToEven);
                Phase_Times_And_Options_Ped_Clr[currPhase - 1] = (int)Math.Round(Convert.ToDouble(ATMSIntegrationModel.SafeDiv10(aPhase.mFlashDontWalkTime)), MidpointRounding.ToEven);

            }
            else
            {
                Phase_Times_And_Options_Walk[currPhase - 1] = 0;
                Phase_Times_And_Options_Ped_Clr[currPhase - 1] = 0;
            }

            // The dual-entry value is converted with Convert.ToInt32 into the 0/1 style of the
            // other flags.
            Phase_Times_And_Options_Dual_Entry[currPhase - 1] = Convert.ToInt32(aPhase.mPhaseDualEntry);
            // The recall type is looked up on the plan by phase id, not read from the phase
            // object.
            aRecall = aTimePlan.GetRecall(currPhase);
            // Each recall type only sets a flag to 1. Types not listed set nothing, and no flag is
            // ever cleared, so earlier flags on the same phase remain.
            switch (aRecall)
            {
                case SynchroStudioCore.Common.SupportClasses.SIM_RecallTypeEnum.MIN_RECALL:
                    {
                        Phase_Times_And_Options_Min_Recall[currPhase - 1] = 1;
                        break;
                    }

                case SynchroStudioCore.Common.SupportClasses.SIM_RecallTypeEnum.MAX_RECALL:
                    {
                        Phase_Times_And_Options_Max_Recall[currPhase - 1] = 1;
                        break;
                    }

                case SynchroStudioCore.Common.SupportClasses.SIM_RecallTypeEnum.PED_RECALL:
                    {
                        Phase_Times_And_Options_Ped_Recall[currPhase - 1] = 1;
                        break;
                    }

                // Coordinated recall is staged as max recall.
                case SynchroStudioCore.Common.SupportClasses.SIM_RecallTypeEnum.COORD_RECALL:
                    {
                        Phase_Times_And_Options_Max_Recall[currPhase - 1] = 1;
                        break;
                    }

                // Coordinated minimum recall is staged as min recall.
                case SynchroStudioCore.Common.SupportClasses.SIM_RecallTypeEnum.COORD_MIN_RECALL:
                    {
                        Phase_Times_And_Options_Min_Recall[currPhase - 1] = 1;
                        break;
                    }
            }
        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Sets the active coordinate reference to. </summary>
        /// <param name="aRefTo">   [in,out] The reference to. </param>
        /// <returns>   A System.String. </returns>
        // -------------------------------------------------------------------------------------------------
        private string SetActCoordReferenceTo(SynchroStudioCore.Common.SupportClasses.eRefPos aRefTo)
        {
            string IsSet = string.Empty;
            IsSet = string.Empty;

            // First green maps to 0 and yellow to 1. Any other reference leaves the field
            // unchanged and yields the error text.
            if (aRefTo == SynchroStudioCore.Common.SupportClasses.eRefPos.refFirstGreen)
            {
                Pattern_Tran_CoorPhs_Off_Ref = 0;
            }

            else if (aRefTo == SynchroStudioCore.Common.SupportClasses.eRefPos.refYellow)
            {
                Pattern_Tran_CoorPhs_Off_Ref = 1;
            }

            else
            {
                IsSet = ATMSIntegrationModel.ErrorMsgReferenceToNotValid;
            }

            // The empty string means the reference was accepted.
            return IsSet;
        }


        // -------------------------------------------------------------------------------------------------
        /// <summary>   Sets the overlaps. </summary>
        /// <param name="aNode">    [in,out] The node. </param>
        // -------------------------------------------------------------------------------------------------
        private void SetOverlaps(CoreNode aNode)
        {
            // Shared accumulator that SetOverlapForArray fills across every lane group of the
            // node.
            List<int[]> totalOverlaps = new List<int[]>();
            // Null approaches and null lane groups are skipped.
            foreach (CoreApproach aApproach in aNode.mApproachs)
            {
                if (aApproach != null)
                {
                    foreach (CoreLaneGroup aLaneGroup in aApproach.lngrps)
                    {
                        if (aLaneGroup != null)
                        {
                            // Rows 0 and 1 of each lane group's control phase ids are each passed
                            // to the helper together with the shared list.
                            ATMSIntegrationModel.SetOverlapForArray(aLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(0), totalOverlaps);
                            ATMSIntegrationModel.SetOverlapForArray(aLaneGroup.laneGroupScenario.mControlPhaseIds.GetRow(1), totalOverlaps);
                        }
                    }
                }
            }


            // The collected entries are copied in order into consecutive rows starting at 0. The
            // list length must not exceed the row count of Overlap_Programming_Inc.
            int row = 0;
            foreach (var value in totalOverlaps)
            {
                Overlap_Programming_Inc.SetRow(row, value);
                row++;
            }
        }
    }
}
