using System;

namespace SynchroStudioCore.Models.V12.Core
{
    public partial class TNetworkScenario
    {
        // A new scenario: empty descriptions and no data-source filter (dates and times below zero mean "not set").
        public void SetInitialValues()
        {
            // clear() runs first; otherwise it would overwrite the values set after it.
            clear();
            DataDate = DateTime.FromOADate(-1);
            dataDateFrom = DateTime.FromOADate(-1);
            dataDateTo = DateTime.FromOADate(-1);
            dataTime = -1;
            dataTimeFrom = -1;
            dataTimeTo = -1;
            Defgrowth = 100;
        }
    }
}
