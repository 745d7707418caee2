using System;
using System.Linq;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudioTests.Automation;
using SynchroStudioTests.Files;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The scenario manager (ScenarioManagerModel on a SynProject, as the scenario manager window drives it).
    public class ScenarioManagerTests
    {
        // The map's part of the session (the map window's network manager): only its anchors, which the undo
        // records copy.
        private sealed class MapSession : INetworkManagerFactory, INetManager
        {
            private LatLon FBingAnchor;
            private SynchroPoint FMapAnchor;
            /// <summary>
            /// Each call returns a new instance, so every project holds its own anchors.
            /// </summary>
            public INetManager CreateNetworkManager(CoreProject project) => new MapSession();
            /// <summary>
            /// Both anchors come from src. Nothing else of the source is kept.
            /// </summary>
            public void CopyNetTerrainData(INetManager src)
            {
                FBingAnchor = src.GetBingAnchor();
                FMapAnchor = src.GetMapAnchor();
            }
            public LatLon GetBingAnchor() => FBingAnchor;
            public void SetBingAnchor(LatLon aBingLatLon) => FBingAnchor = aBingLatLon;
            public SynchroPoint GetMapAnchor() => FMapAnchor;
            public void SetMapAnchor(SynchroPoint aMapPoint) => FMapAnchor = aMapPoint;
            /// <summary>
            /// The remaining members do nothing; the tests here only need the anchors.
            /// </summary>
            public void SaveMapSettings() { }
            public void SetupVehicleConsts() { }
            public void UpdateReferences(int i) { }
            public void ConvertUnits(double fact) { }
            public void Dispose() { }
        }

        // The session as the main window sets it up: the in-memory database, the TIA data module and the user's
        // settings (kept in memory).
        internal static SynProject NewProject(bool undo = false)
        {
            var session = new ProjectFileTests.Session();
            var model = new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session };
            model.UserSettings = new AutomationBrokerTests.UserSettings();
            model.InitSession();
            // The data modules take the model, so they are built after InitSession.
            model.DatabaseMain = new TdmMain(model);
            model.DatabaseTIA = new TdmTIA(model);
            model.NetManagerFactory = new MapSession();
            // undo is passed through. Only the undo test turns it on.
            var project = new SynProject(model, undo);
            // The network manager is made once the project exists, because CreateNetworkManager
            // takes it.
            model.NetManager = model.NetManagerFactory.CreateNetworkManager(project);
            // The project becomes current only once it is fully set up.
            model.CurrentProject = project;
            return project;
        }

        // On the three-signal arterial, a scenario is added as a copy of the active one (its signals and
        // volumes), renamed, made active and removed once it is no longer active; the active one cannot be removed.
        [Fact]
        public void AddRenameSwitchAndRemoveAScenario()
        {
            SynProject project = NewProject();
            // The arterial is built on the project's active network (net:), so the scenario copied
            // from is not empty.
            new ArterialNetwork(new[] { 0, 1000, 2000 }, net: project.ActiveNetwork);
            ScenarioManagerModel manager = project.ScenarioManagerModel;
            // Fills the list first; ActiveScenarioID and ProjectScenarios are read from it.
            manager.UpdateScenariosList();
            Guid first = manager.ActiveScenarioID;

            // The new scenario copies first, which is still active at this point.
            Result<ScenarioModel> added = manager.NewScenarioFrom(first, new ScenarioMetadataModel { Name = "PM peak", DataDateTime = new DateTime(2026, 12, 10, 17, 0, 0) });
            Assert.True(added.Success);
            Guid second = added.Value.ScenarioId;
            Assert.Equal(2, manager.ProjectScenarios.Count);
            var copy = project.GetNetworkById(second);
            Assert.All(new[] { 1, 2, 3 }, k => Assert.IsType<SynSignal>(copy.NetNode(k)));
            // 900 is the volume ArterialNetwork gives this group; the copy must carry it over.
            Assert.Equal(900, copy.NetNode(2).GetLG(copy.NetNode(2).FindApproachIdFromNode(1), DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal("PM peak", project.GetNetworkById(second).networkScenario.ScenarioName);

            // Only the id and the name are given. The id picks the scenario to change.
            var renamed = new ScenarioModel { ScenarioId = second, ScenarioMetadata = new ScenarioMetadataModel { Name = "PM peak 2027" } };
            Assert.True(manager.UpdateScenarioInfo(renamed));
            Assert.Equal("PM peak 2027", project.GetNetworkById(second).networkScenario.ScenarioName);

            manager.ActiveScenarioID = second;
            Assert.Equal(second, project.ActiveNetwork.NetworkID);
            Assert.Equal("PM peak 2027", manager.GetActiveScenarioName());
            // Refused, because second is now the active scenario.
            Assert.False(manager.DeleteScenario(second));

            // first can go now that it is no longer active. Its network goes with it.
            Assert.True(manager.DeleteScenario(first));
            Assert.Null(project.GetNetworkById(first));
            Assert.Equal(second, manager.ProjectScenarios.Single().ScenarioId);
        }

        // The undo manager keeps the removal of a scenario: undo brings the scenario back with its nodes.
        [Fact]
        public void UndoBringsARemovedScenarioBack()
        {
            SynProject project = NewProject(undo: true);
            ScenarioManagerModel manager = project.ScenarioManagerModel;
            manager.UpdateScenariosList();
            Guid added = manager.NewScenarioFrom(manager.ActiveScenarioID, new ScenarioMetadataModel { Name = "Future" }).Value.ScenarioId;
            // Node 9 exists only in the added scenario, so it marks that scenario after undo.
            project.GetNetworkById(added).BuildNode(eObjType.OT_SIGNAL, 9);

            Assert.True(manager.DeleteScenario(added));
            Assert.Null(project.GetNetworkById(added));
            // Checked before PerformUndo, so a missing undo record fails here and not later.
            Assert.True(project.UndoManager.CanUndo());
            project.UndoManager.PerformUndo();

            // ?. turns a network that did not come back into a failed IsType rather than an
            // exception.
            Assert.IsType<SynSignal>(project.GetNetworkById(added)?.NetNode(9));
        }
    }
}
