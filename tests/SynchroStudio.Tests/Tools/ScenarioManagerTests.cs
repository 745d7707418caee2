using System;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioTests.Files;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The scenario manager (ScenarioManagerModel on a SynProject, as the scenario manager window drives it).
    public class ScenarioManagerTests
    {
        // The session as the main window sets it up: the in-memory database and the TIA data module.
        internal static SynProject NewProject()
        {
            var session = new ProjectFileTests.Session();
            var model = new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session };
            model.InitSession();
            model.DatabaseMain = new TdmMain(model);
            model.DatabaseTIA = new TdmTIA(model);
            return new SynProject(model, false);
        }

        // A scenario is added as a copy of the active one, renamed, made active and removed once it is no
        // longer active; the active one cannot be removed.
        [Fact]
        public void AddRenameSwitchAndRemoveAScenario()
        {
            SynProject project = NewProject();
            project.ActiveNetwork.BuildNode(eObjType.OT_SIGNAL, 5);
            ScenarioManagerModel manager = project.ScenarioManagerModel;
            manager.UpdateScenariosList();
            Guid first = manager.ActiveScenarioID;

            Result<ScenarioModel> added = manager.NewScenarioFrom(first, new ScenarioMetadataModel { Name = "PM peak", DataDateTime = new DateTime(2026, 12, 10, 17, 0, 0) });
            Assert.True(added.Success);
            Guid second = added.Value.ScenarioId;
            Assert.Equal(2, manager.ProjectScenarios.Count);
            Assert.IsType<SynSignal>(project.GetNetworkById(second).NetNode(5));
            Assert.Equal("PM peak", project.GetNetworkById(second).networkScenario.ScenarioName);

            var renamed = new ScenarioModel { ScenarioId = second, ScenarioMetadata = new ScenarioMetadataModel { Name = "PM peak 2027" } };
            Assert.True(manager.UpdateScenarioInfo(renamed));
            Assert.Equal("PM peak 2027", project.GetNetworkById(second).networkScenario.ScenarioName);

            manager.ActiveScenarioID = second;
            Assert.Equal(second, project.ActiveNetwork.NetworkID);
            Assert.Equal("PM peak 2027", manager.GetActiveScenarioName());
            Assert.False(manager.DeleteScenario(second));

            Assert.True(manager.DeleteScenario(first));
            Assert.Null(project.GetNetworkById(first));
            Assert.Equal(second, manager.ProjectScenarios.Single().ScenarioId);
        }
    }
}
