/*
 * Covers the parts of SimTraffic's window that need no WPF: the validation processor's fatal check
 * and the controller-interface view model's port mapping. A SimProject is built over an in-memory
 * session. An empty network is checked first, then a two-node network. The port model is built
 * from a raw TCICOnfig and its edits are read back through GetCIData.
 */
using System;
using System.Linq;
using SynchroStudio.SimTraffic.ViewModels;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.SimTraffic;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // What SimTraffic's window runs without WPF: its error check (Check For Errors, and the check when a file opens)
    // and the controller-interface options' port mapping.
    public class SimTrafficWindowTests
    {
        /// <summary>
        /// Each call gets a new project model with its own Guid and Session, so no state is shared
        /// between tests.
        /// </summary>
        private static SimProject NewProject()
        {
            var session = new SynchroStudioTests.Files.ProjectFileTests.Session();
            return new SimProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
        }

        [Fact]
        public void CheckForErrorsIsFatalOnlyForANetworkWithNothingToSimulate()
        {
            SimProject project = NewProject();
            // A new project's active network has no nodes, so the check returns false and logs
            // under the fatal key.
            var empty = new SimTrafficValidationProcessor();
            Assert.False(empty.CheckSimtrafficForErrors(project.ActiveNetwork));
            Assert.Contains(CommonConstants.SIM_FATAL_ERROR_LOG, empty.GetErrors().Keys);

            SimNetwork net = project.ActiveNetwork;
            net.BuildNode(eObjType.OT_NODE, 1).mCNodePoint = new PointInfo { x = 0, y = 0 };
            net.BuildNode(eObjType.OT_NODE, 2).mCNodePoint = new PointInfo { x = 1000, y = 0 };
            net.NetNode(1).AddApproachFromNode(2, 0, true);
            net.NetNode(2).AddApproachFromNode(1, 0, true);
            var check = new SimTrafficValidationProcessor();
            // The message joins every logged key and message, so a failing run shows why the check
            // refused the network.
            bool ok = check.CheckSimtrafficForErrors(net, 0, "%any%");
            Assert.True(ok, string.Join("; ", check.GetErrors().SelectMany(e => e.Value.Select(m => e.Key + ": " + m))));
            Assert.DoesNotContain(CommonConstants.SIM_FATAL_ERROR_LOG, check.GetErrors().Keys);
        }

        [Fact]
        public void ControllerInterfacePortsAreListedAndGivenBackWithTheirIntersections()
        {
            // The record array has 257 entries but the model lists 256 rows. The asserts tie port
            // n to record n: port 3 reads record 3, and list row 4, which is port 5, writes record
            // 5.
            var config = new TCICOnfig { mIsCIActive = true, mCIConfigRecords = new TCIConfigRecord[257] };
            config.mCIConfigRecords[3] = new TCIConfigRecord { mCINodeId = 12, mCIType = 1, mCIMap = 2 };
            var model = new ControllerInterfaceViewModel(null, config);
            Assert.Equal(256, model.IntersectionPortMapping.Count);
            Assert.Equal(12, model.IntersectionPortMapping.Single(r => r.Port == 3).Node);

            string changed = null;
            // The handler keeps only the last property name raised, so the next assert checks the
            // setter's own notification.
            model.PropertyChanged += (s, e) => changed = e.PropertyName;
            model.SelectedPortToMap = model.IntersectionPortMapping[4];
            Assert.Equal(nameof(model.SelectedPortToMap), changed);
            // The row is edited in place through the selection, with no further call to the model.
            model.SelectedPortToMap.Node = 7;

            // Record 3 comes back with its node and map unchanged next to the edit made in record
            // 5.
            TCICOnfig data = model.GetCIData();
            Assert.True(data.mIsCIActive);
            Assert.Equal(12, data.mCIConfigRecords[3].mCINodeId);
            Assert.Equal(2, data.mCIConfigRecords[3].mCIMap);
            Assert.Equal(7, data.mCIConfigRecords[5].mCINodeId);
        }
    }
}
