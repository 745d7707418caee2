/*
 * Gives a project model its own main and TIA data modules and a new scenario id. It then checks
 * that reading the future scenario gives year 0 after two inserts, and returns a scenario's rate
 * and year once UpdFutureScenario has set them.
 */
using System;
using SynchroStudioCore.Models;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using Xunit;

namespace SynchroStudioTests.Tia
{
    /// <summary>The TIA window's future scenarios (rdoScen*Click, pnlAssnSMLeftEnter) through the data module.</summary>
    public class TiaFutureScenarioTests : IDisposable
    {
        private readonly SynchroProjectModel model = new SynchroProjectModel(Guid.NewGuid());
        private readonly TdmTIA tia;

        public TiaFutureScenarioTests()
        {
            model.DatabaseMain = new TdmMain(model);
            model.DatabaseTIA = tia = new TdmTIA(model);
            // The "B" format gives each test instance its own scenario id in braces.
            tia.ScenarioID = Guid.NewGuid().ToString("B");
        }

        public void Dispose() => model.Dispose();

        [Fact]
        public void TheSelectedFutureScenarioIsTheOneTheTIAUses()
        {
            tia.InsFutureScenario(2.0, 2030, 0);
            tia.InsFutureScenario(1.5, 2035, 0);
            double rate = 0;
            int year = 0;
            tia.GetFutureScenario(ref rate, ref year);
            // After the two inserts alone, the read leaves year at 0.
            Assert.Equal(0, year);

            // The update takes the year before the rate, while the read returns the rate first,
            // hence the pair (1.5, 2035).
            tia.UpdFutureScenario(1, 2035, 1.5);
            tia.GetFutureScenario(ref rate, ref year);

            Assert.Equal((1.5, 2035), (rate, year));
        }
    }
}
