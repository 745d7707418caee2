using Newtonsoft.Json;
using System.Linq;
using Synchro.ATMS.ControllerModel.SynchroIntegration;

namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// Holds one TimingPlan for JSON round trips. ToJson first strips null entries from the
    /// "TABLE1" array of each table dictionary and writes the result back into FTimingPlan, so
    /// calling it changes the plan in place. Other keys and missing dictionaries are left alone.
    /// </summary>
    public class DataContractAccess
    {
        #region Fields

        /// <summary>
        /// The timing plan read in from the json text file
        /// </summary>
        public TimingPlan FTimingPlan;


        /// <summary>
        /// The o settings
        /// </summary>
        private JsonSerializerSettings oSettings;

        #endregion



        #region Methods
        /// <summary>
        /// This function will iterate through all the fields of the data contract object and
        /// set all records to null that are empty. Imports from .net core add nulls to some
        /// objects as well as create an empty object. 
        /// Best to set the objects into an array and iterate through them to remove nulls
        /// </summary>
        private void RemoveNullsFromDataContract()
        {
            //Check dictionary for split expanded
            if (FTimingPlan.Splits_Expanded != null && FTimingPlan.Splits_Expanded.ContainsKey("TABLE1"))
                FTimingPlan.Splits_Expanded["TABLE1"] = FTimingPlan.Splits_Expanded["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for day plan
            if (FTimingPlan.Day_Plan != null && FTimingPlan.Day_Plan.ContainsKey("TABLE1"))
                FTimingPlan.Day_Plan["TABLE1"] = FTimingPlan.Day_Plan["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for day plan link
            if (FTimingPlan.Day_Plan_Link != null && FTimingPlan.Day_Plan_Link.ContainsKey("TABLE1"))
                FTimingPlan.Day_Plan_Link["TABLE1"] = FTimingPlan.Day_Plan_Link["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for overlap programming
            if (FTimingPlan.Overlap_Programming != null && FTimingPlan.Overlap_Programming.ContainsKey("TABLE1"))
                FTimingPlan.Overlap_Programming["TABLE1"] = FTimingPlan.Overlap_Programming["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for pattern tran coor phase
            if (FTimingPlan.Pattern_Tran_CoorPhs != null && FTimingPlan.Pattern_Tran_CoorPhs.ContainsKey("TABLE1"))
                FTimingPlan.Pattern_Tran_CoorPhs["TABLE1"] = FTimingPlan.Pattern_Tran_CoorPhs["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for patterns
            if (FTimingPlan.Patterns != null && FTimingPlan.Patterns.ContainsKey("TABLE1"))
                FTimingPlan.Patterns["TABLE1"] = FTimingPlan.Patterns["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for phase times and options
            if (FTimingPlan.Phase_Times_and_Options != null && FTimingPlan.Phase_Times_and_Options.ContainsKey("TABLE1"))
                FTimingPlan.Phase_Times_and_Options["TABLE1"] = FTimingPlan.Phase_Times_and_Options["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for phase options alt
            if (FTimingPlan.Phase_Options_Alt != null && FTimingPlan.Phase_Options_Alt.ContainsKey("TABLE1"))
                FTimingPlan.Phase_Options_Alt["TABLE1"] = FTimingPlan.Phase_Options_Alt["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for phase times alt
            if (FTimingPlan.Phase_Times_Alt != null && FTimingPlan.Phase_Times_Alt.ContainsKey("TABLE1"))
                FTimingPlan.Phase_Times_Alt["TABLE1"] = FTimingPlan.Phase_Times_Alt["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for ring sequences
            if (FTimingPlan.Ring_Sequences != null && FTimingPlan.Ring_Sequences.ContainsKey("TABLE1"))
                FTimingPlan.Ring_Sequences["TABLE1"] = FTimingPlan.Ring_Sequences["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for adv schedule
            if (FTimingPlan.Adv_Schedule != null && FTimingPlan.Adv_Schedule.ContainsKey("TABLE1"))
                FTimingPlan.Adv_Schedule["TABLE1"] = FTimingPlan.Adv_Schedule["TABLE1"].Where(s => s != null).ToArray();

            //Check dictionary for unit parms
            if (FTimingPlan.Unit_Parms != null && FTimingPlan.Unit_Parms.ContainsKey("TABLE1"))
                FTimingPlan.Unit_Parms["TABLE1"] = FTimingPlan.Unit_Parms["TABLE1"].Where(s => s != null).ToArray();


        }


        /// <summary>
        /// Returns a constant and reads no instance state.
        /// </summary>
        public int GetPSK1()
        {
            return 0x3;
        }


        /// <summary>
        /// Returns a constant and reads no instance state.
        /// </summary>
        public int GetPSK2()
        {
            return 0x8;
        }



        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataContractAccess"/> class.
        /// </summary>
        /// <param name="aJson">optional json text to initialize the timing plan object.</param>
        public DataContractAccess(string aJson = "")
        {
            oSettings = new JsonSerializerSettings();
            // Starts with an empty plan so the object can be used without JSON. It is replaced
            // only when aJson is given.
            FTimingPlan = new TimingPlan();
            // Only "" skips parsing. A null aJson reaches DeserializeObject, which throws
            // ArgumentNullException. The JSON literal null leaves FTimingPlan null, and a later
            // ToJson then fails.
            if (aJson != "")
                FTimingPlan = JsonConvert.DeserializeObject<TimingPlan>(aJson);
        }

        #endregion

        #region User Methods

        /// <summary>
        /// Convert the timing plan to json format
        /// </summary>
        /// <returns>The timing plan object converted to json format.</returns>
        public string ToJson()
        {
            //Remove Nulls from data contract
            RemoveNullsFromDataContract();

            //Convert Data Contract to string
            return JsonConvert.SerializeObject(FTimingPlan);
        }

        /// <summary>
        /// Convert the json timing data to a timing plan.
        /// </summary>
        /// <param name="aJson">The timing plan json text.</param>
        public void FromJson(string aJson)
        {
            // Replaces the whole plan and discards the earlier one. The same null rules as in the
            // constructor apply.
            FTimingPlan = JsonConvert.DeserializeObject<TimingPlan>(aJson);
        }


        #endregion
    }
}
