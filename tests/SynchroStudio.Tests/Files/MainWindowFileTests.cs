using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.Optimization;
using SynchroStudioTests.Tools;
using Xunit;

namespace SynchroStudioTests.Files
{
    // The main window's File commands on the program's project: Save As (SynProject.SaveFileEx, the file type of the
    // save dialog) and Open (SynProject.LoadFile(file, false, true)).
    public class MainWindowFileTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder, and Dispose deletes it with all its
        /// contents.
        /// </summary>
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "MainWindowFileTests_" + Guid.NewGuid().ToString("N"));

        public MainWindowFileTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            Directory.Delete(FDir, true);
        }

        // The arterial's signals 1 and 2 and, at 3, a two-way stop; a volume of its own on every through movement,
        // 2-lane eastbound throughs 11 ft wide, a 12 s offset at signal 2 (4 s yellow and 7 s minimum green on its
        // phase 4) and link 11->1 named "Main Street" at 45.
        internal static SynProject Build()
        {
            SynProject project = ScenarioManagerTests.NewProject();
            // Nodes 1 to 3 sit at x 0, 1000 and 2000. The arterial ends are fed from 11 and 12 and
            // the cross legs from 20 + k and 30 + k.
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 }, net: project.ActiveNetwork);
            for (int k = 1; k <= 3; k++)
            {
                foreach (int from in new[] { k == 1 ? 11 : k - 1, k == 3 ? 12 : k + 1, 20 + k, 30 + k })
                    a.Thru(k, from).laneGroupScenario.mLaneGroupVolume = 100 * k + from;
                a.Thru(k, k == 1 ? 11 : k - 1).SetData(2, eLGItem.IT_LANE_GROUP_LANES);
                a.Thru(k, k == 1 ? 11 : k - 1).mLaneWidth = 11;
            }
            // Tenths of a second: 4 s yellow, 7 s minimum green and a 12 s offset.
            a.Plan(2).GetPhaseObject(4).mPhaseYellowTime = 40;
            a.Plan(2).GetPhaseObject(4).mPhaseMinGreen = 70;
            a.Plan(2).SetOffsetForInt(120);
            CoreApproach main = a.Sig(1).GetApproach(a.Sig(1).FindApproachIdFromNode(11));
            main.mApproachName = "Main Street";
            main.approachScenario.mApproachSpeed = 45;
            // Node 3 is turned into a two-way stop after the arterial is built, so the file holds
            // both control classes.
            project.ActiveNetwork.ChangeNodeControlType(3, ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE, false);
            return project;
        }

        private static SynProject Open(string file)
        {
            SynProject opened = ScenarioManagerTests.NewProject();
            Result result = opened.LoadFile(file, false, true);
            Assert.True(result.Success, result.Error);
            return opened;
        }

        // An opened file holds the program's classes: the timing dialogs' cast to SynTimePlan holds.
        [Fact]
        public void OpenedFileHoldsTheProgramsClasses()
        {
            string file = Path.Combine(FDir, "net.syn");
            Assert.True(Build().SaveFileEx(file, file, (int)FileTypeNames.ftNETx, Guid.Empty).Success);

            SynNetwork net = Open(file).ActiveNetwork;

            // The cast throws if the reader built base classes instead of the program's own.
            var plan = (SynTimePlan)net.NetNode(2).GetTimePlan();
            Assert.IsType<SynSignal>(net.NetNode(2));
            Assert.IsType<SynPhase>(plan.timePlanScenario.mTimePlanPhases[4]);
            Assert.IsType<SynLaneGroup>(net.NetNode(2).GetLG(net.NetNode(2).FindApproachIdFromNode(1), DirectionEnum.LN_THRU));
            Assert.IsType<SynUnsig>(net.NetNode(3));
        }

        // A save that fails (its folder is not there) leaves the changes unsaved and keeps the autosave copy.
        [Fact]
        public void FailedSaveKeepsTheChangesUnsavedAndTheAutosaveCopy()
        {
            SynProject project = Build();
            string autosave = Path.Combine(FDir, "net.sav");
            File.WriteAllText(autosave, "autosaved");
            project.ProjectModel.UserSettings.WriteRecoveryInfo(new RecoveryInfo { filename = "net.syn", savefilename = autosave, state = 1 });
            project.UnsavedChanges = true;
            // The folder is never created, so the save must fail before anything is written.
            string file = Path.Combine(FDir, "missing", "net.syn");

            Assert.False(project.SaveFileEx(file, file, (int)FileTypeNames.ftNETx, Guid.Empty).Success);

            Assert.True(project.UnsavedChanges);
            Assert.True(File.Exists(autosave));
        }

        // Save As Synchro 11 (the project, or one scenario as the scenario manager saves it) and Synchro 10.1: the
        // file opens with its phases, splits and offset, lanes and volumes.
        [Theory]
        [InlineData((int)FileTypeNames.ftSTA_V2, false)]
        [InlineData((int)FileTypeNames.ftSTA_V2, true)]
        [InlineData(3, false)]
        public void OlderFormatOpensWithItsTimings(int fileType, bool scenario)
        {
            SynProject project = Build();
            string file = Path.Combine(FDir, "old.syn");
            // A scenario's NetworkID saves only that scenario; Guid.Empty saves the whole project.
            Result saved = project.SaveFileEx(file, file, fileType, scenario ? project.ActiveNetwork.NetworkID : Guid.Empty);
            Assert.True(saved.Success, saved.Error);

            SynNetwork net = Open(file).ActiveNetwork;

            var plan = (SynTimePlan)net.NetNode(2).GetTimePlan();
            // 30 s split, in tenths; Build does not set it, so it is the arterial's own split kept
            // through the older format.
            Assert.Equal(300, plan.GetPhaseObject(4).fmaxSplit);
            Assert.Equal(40, plan.GetPhaseObject(4).mPhaseYellowTime);
            Assert.Equal(70, plan.GetPhaseObject(4).mPhaseMinGreen);
            Assert.Equal(120, plan.GetTimePlanOffset());
            CoreLaneGroup eastbound = net.NetNode(2).GetLG(net.NetNode(2).FindApproachIdFromNode(1), DirectionEnum.LN_THRU);
            Assert.Equal(2, eastbound.mLaneGroupLanesNumber);
            Assert.Equal(201, eastbound.laneGroupScenario.mLaneGroupVolume);
            Assert.IsType<SynUnsig>(net.NetNode(3));
        }
    }
}
