using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioTests.Files;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The network's project members (ICoreNetwork): scenario stepping, reading a file into a network, the
    // settings common to the scenarios, and the Light edition's limit.
    public class NetworkProjectMembersTests : IDisposable
    {
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "NetworkProjectMembersTests_" + Guid.NewGuid().ToString("N"));

        public NetworkProjectMembersTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        private static CoreProject NewProject()
        {
            // One session serves as both the simulation settings and the project defaults.
            var session = new ProjectFileTests.Session();
            return new CoreProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
        }

        private static void AddSignal(CoreNetwork net, int id, int x)
        {
            net.BuildNode(eObjType.OT_SIGNAL, id).mCNodePoint = new PointInfo { x = x, y = 0 };
        }

        private string SaveProject(CoreProject project, string name)
        {
            string file = Path.Combine(FDir, name);
            Assert.True(project.SaveFile(file, file, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);
            return file;
        }

        // A saved project of three scenarios, opened again: next and previous step through its scenarios
        // (round at the ends); a temporary copy of a scenario is passed over.
        [Fact]
        public void NextAndPreviousScenarioStepThroughTheOpenedProject()
        {
            CoreProject saved = NewProject();
            // A new project has one network, so adding two gives three scenarios.
            for (int i = 0; i < 2; i++)
            {
                saved.AddNewNetwork();
            }
            // Scenario 1 is marked as a temporary copy of scenario 0, so stepping skips it: from 0
            // next goes to 2 and wraps back to 0, and previous from 0 goes to 2.
            saved.NetworkScenarios[1].networkScenario.TemporaryCopyOfScenario = saved.NetworkScenarios[0].NetworkID;
            string file = SaveProject(saved, "three.syn");
            CoreProject project = NewProject();
            // The project is opened from the file, so the stepping works on data that was read
            // back.
            Assert.True(project.LoadFile(file).Success);
            var s = project.NetworkScenarios;
            project.SetActiveNetwork(s[0].NetworkID);

            project.ActiveNetwork.NextScenario();
            Assert.Same(s[2], project.ActiveNetwork);
            project.ActiveNetwork.NextScenario();
            Assert.Same(s[0], project.ActiveNetwork);
            project.ActiveNetwork.PreviousScenario();
            Assert.Same(s[2], project.ActiveNetwork);
        }

        // The network's own file read again (the developer panel's reload): the nodes come back as they were
        // saved and the network keeps its id; a file that is no project leaves the network and answers -1.
        [Fact]
        public void LoadFileReadsTheSavedNetworkBack()
        {
            CoreProject project = NewProject();
            AddSignal(project.ActiveNetwork, 1, 0);
            AddSignal(project.ActiveNetwork, 2, 800);
            string file = SaveProject(project, "net.syn");
            // A fresh project's network, whose id differs from the one saved in the file.
            CoreNetwork net = NewProject().ActiveNetwork;
            Guid id = net.NetworkID;

            Assert.Equal(120, net.LoadFile(file));
            Assert.IsAssignableFrom<CoreSignal>(net.NetNode(2));
            Assert.Equal(800, net.NetNode(2).mCNodePoint.x);
            // Reading a file keeps the network's own id rather than taking the saved one.
            Assert.Equal(id, net.NetworkID);

            string bad = Path.Combine(FDir, "bad.syn");
            File.WriteAllText(bad, "not a network");
            // A file that is not a project answers -1 and leaves the nodes already read in place.
            Assert.Equal(-1, net.LoadFile(bad));
            Assert.NotNull(net.NetNode(2));
        }

        // The time-space scale set in one scenario is given to the project's other scenarios.
        [Fact]
        public void SaveCommonSettingsGivesTheTimeSpaceScaleToTheOtherScenarios()
        {
            CoreProject project = NewProject();
            // Adding a scenario leaves the first network active, so net and other are different
            // scenarios.
            CoreNetwork other = project.AddNewNetwork();
            CoreNetwork net = project.ActiveNetwork;
            net.mTimeSpaceHorzScale = 48;
            net.mTimeSpaceVertScale = 1200;
            net.TSShowOptions = new SetOf<sTSSetOptsEnum> { sTSSetOptsEnum.ShowUp };

            // Copies the time-space settings to every other scenario of the project.
            net.SaveCommonSettings();

            Assert.Equal(48, other.mTimeSpaceHorzScale);
            Assert.Equal(1200, other.mTimeSpaceVertScale);
            Assert.True(other.TSShowOptions.Contains(sTSSetOptsEnum.ShowUp));
        }
    }

    /// <summary>
    /// The edition is a static field shared by all tests, so this collection must never run
    /// alongside others.
    /// </summary>
    [CollectionDefinition(nameof(LicenceModeCollection), DisableParallelization = true)]
    public class LicenceModeCollection
    {
    }

    // The Light edition's intersection limit stays in force: under Light a network with an intersection is
    // too large; the regular edition has no limit. (Alone in its collection: it sets the edition.)
    [Collection(nameof(LicenceModeCollection))]
    public class LightEditionLimitTests
    {
        [Fact]
        public void LightRefusesANetworkWithIntersections()
        {
            var net = new CoreNetwork(null);
            net.BuildNode(eObjType.OT_SIGNAL, 1);
            // The mode is kept so the finally block can restore the edition the other tests
            // expect.
            eAppMode mode = LicensingUnit.gAppMode;
            try
            {
                LicensingUnit.gAppMode = eAppMode.amLight;
                Assert.True(net.TooManyIntersectionsForLight());
                // An empty network is within the Light limit.
                Assert.False(new CoreNetwork(null).TooManyIntersectionsForLight());
                LicensingUnit.gAppMode = eAppMode.amRegular;
                Assert.False(net.TooManyIntersectionsForLight());
            }
            finally
            {
                LicensingUnit.gAppMode = mode;
            }
        }
    }
}
