using System;

namespace SynchroStudioCore.Models.V12.Core
{
    // The scenario-specific metadata of a network scenario (ScenarioManagerModel keeps it while the scenario takes
    // another scenario's settings): its name, description, analyst, alternative and data date.
    public class NetworkScenarioHeader
    {
        public string ScenarioName = string.Empty;
        public string FileDesc = string.Empty;
        public string analyst = string.Empty;
        public string altern = string.Empty;
        public DateTime DataDate;
        public int dataDateDisp;
    }

    public partial class TNetworkScenario
    {
        /// <summary>
        /// Copies the six metadata fields. AssignScenarioHeader writes the same six back, so a new
        /// header field must be added to both methods and to the class.
        /// </summary>
        public NetworkScenarioHeader ExportScenarioHeader()
        {
            return new NetworkScenarioHeader
            {
                ScenarioName = ScenarioName,
                FileDesc = FileDesc,
                analyst = analyst,
                altern = altern,
                DataDate = DataDate,
                dataDateDisp = dataDateDisp
            };
        }

        /// <summary>
        /// A null header throws before any field is written.
        /// </summary>
        public void AssignScenarioHeader(NetworkScenarioHeader header)
        {
            ScenarioName = header.ScenarioName;
            FileDesc = header.FileDesc;
            analyst = header.analyst;
            altern = header.altern;
            DataDate = header.DataDate;
            dataDateDisp = header.dataDateDisp;
        }
    }
}
