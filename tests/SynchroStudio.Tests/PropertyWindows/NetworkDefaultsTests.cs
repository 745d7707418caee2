/*
 * Checks that SetDefaultSettingsFromProject copies only the requested categories from a freshly
 * built defaults project into a two-signal network. Defaults builds that project with recognisable
 * values, which the tests then look for in the target network. The first test asks for both
 * categories and also checks that the network id, the highest node id and node 1 survive the copy.
 * The second asks only for templates and checks that the peak hour factor is left alone.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The detector templates window's Load Defaults: the chosen categories of a defaults project's network
    // (network settings, detector templates) go into the network; its nodes and ids stay.
    public class NetworkDefaultsTests
    {
        private static CoreProject Defaults()
        {
            var defaults = new CoreProject(new SynchroProjectModel(Guid.NewGuid()));
            // This is a marker value for the peak hour factor, read back from the target network
            // when SIM_NET_DEFAULTS is in the chosen set.
            defaults.ActiveNetwork.networkScenario.mDefaultPeakHourFactor = 85;
            // The template returned by AddTemplate gets 2 detectors, so a copied template can be
            // recognised by its detector count and not just by its name.
            defaults.ActiveNetwork.AddTemplate("Stop bar", null).SetnumDetects(2);
            return defaults;
        }

        [Fact]
        public void ChosenCategoriesComeFromTheDefaultsNetwork()
        {
            SynNetwork net = new TwoSignalsNetwork().Net;
            // The id and the highest node id are captured before the copy, so the asserts can show
            // they are not replaced by the defaults project's.
            Guid id = net.NetworkID;
            int maxNode = net.mMaxNodeId;

            net.SetDefaultSettingsFromProject(Defaults(), new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.SIM_NET_DEFAULTS, SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES });

            Assert.Equal(85, net.networkScenario.mDefaultPeakHourFactor);
            // FindTemplate gives the template's index into detectTemplates; the copy must carry
            // the detector count of 2 as well as the name.
            Assert.Equal(2, net.detectTemplates[net.FindTemplate("Stop bar")].mDetectsNumber);
            Assert.Equal(id, net.NetworkID);
            Assert.Equal(maxNode, net.mMaxNodeId);
            Assert.NotNull(net.NetNode(1));
        }

        [Fact]
        public void TemplatesOnlyLeaveTheSettings()
        {
            SynNetwork net = new TwoSignalsNetwork().Net;
            short phf = net.networkScenario.mDefaultPeakHourFactor;

            net.SetDefaultSettingsFromProject(Defaults(), new SetOf<SIM_DefaultsCategoryEnum> { SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES });

            // The set holds only SIM_DETECTOR_TEMPLATES, so the peak hour factor captured before
            // the call must survive.
            Assert.Equal(phf, net.networkScenario.mDefaultPeakHourFactor);
            // A negative index would mean the template is missing; the template category alone
            // still brings "Stop bar" across.
            Assert.True(net.FindTemplate("Stop bar") >= 0);
        }
    }
}
