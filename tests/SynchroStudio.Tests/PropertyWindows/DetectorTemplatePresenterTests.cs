/*
 * Column adds a template to a fresh two-signal network and opens a presenter on template 0. It
 * returns the template so each test can check the presenter's edits on the model.
 */
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioPresentation;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.PropertyWindows
{
    // The detector templates window's columns: DetectorTemplatePresenter (SynchroStudioPresentation) edits one template of the network.
    public class DetectorTemplatePresenterTests
    {
        private static (DetectorTemplatePresenter p, CoreDetectTemplate t) Column()
        {
            var net = new TwoSignalsNetwork().Net;
            CoreDetectTemplate t = net.AddTemplate("Thru2", null);
            // TemplateId 0 is taken to be the template just added.
            var p = new DetectorTemplatePresenter(new PropFormViewModelBase()) { Network = net, TemplateId = 0 };
            // The collections are rebuilt before returning, so callers can write cells directly.
            p.UpdateCollections();
            return (p, t);
        }

        [Fact]
        public void CellEditsChangeTheTemplatesDetectors()
        {
            var (p, t) = Column();
            p.NumDects = 2;
            p.DetectorPositions[1] = 120;
            p.DetectorSizes[1] = 10;
            p.DetectorTypes[1] = 1;

            Assert.Equal(120, t.Detects[1].mDetectorPosition);
            Assert.Equal(10, t.Detects[1].mDetectorSize);
            Assert.True(t.Detects[1].mDetectorType.Contains(sDetcTypeEnum.dtCall));
            Assert.False(t.Detects[1].mDetectorType.Contains(sDetcTypeEnum.dtExtend));
            // Cell edits also mark the network as changed.
            Assert.True(p.Network.mNetworkIsChanged);
        }

        [Fact]
        public void DetectorCountIsKeptToFiveAndRowsFollowIt()
        {
            var (p, t) = Column();
            var rules = new DetectorTemplateEventHandler(p);
            p.NumDects = 9;
            // Asking for 9 detectors leaves the count at MAX_DETECTS.
            Assert.Equal(CoreDetectTemplate.MAX_DETECTS, t.mDetectsNumber);

            p.NumDects = 1;
            // Once the count drops to one, the handler's rules give different answers for
            // different rows.
            Assert.True(rules.DisableIfNoDetectorInTemplate(1));
            Assert.False(rules.DisableIfNoDetectorInTemplate(2));
            Assert.False(rules.DisableIfNotFirstDetector(2));
        }
    }
}
