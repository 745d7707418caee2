using System;
using System.IO;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.Maps
{
    // Import background: an image whose world file (.jgw) carries two geographic pins is placed on the
    // network from the Bing anchor (the lat/lon of the map anchor's network point).
    public class BackgroundPlacementTests
    {
        // The map anchors as the network manager keeps them (the project sets them when it opens).
        private static TNetworkManager Anchors(CoreProject project)
        {
            // Ties the Bing anchor (39.69, -105.06) to network point (5000, -3000). Every
            // placement below is measured from this pair.
            var manager = new TNetworkManager(project);
            manager.SetBingAnchor(new LatLon { Latitude = 39.69, Longitude = -105.06 });
            manager.SetMapAnchor(new SynchroPoint(5000, -3000));
            project.ProjectModel.NetManager = manager;
            return manager;
        }

        [Fact]
        public void AnImageWithGeoPinsIsPlacedInFeetFromTheMapAnchor()
        {
            // Each run gets its own folder, removed in finally even when an assertion fails.
            string dir = Path.Combine(Path.GetTempPath(), "synchro-back-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string image = Path.Combine(dir, "aerial.jpg");
                // pixel size x, two rotation terms, pixel size y, left, top, then pin 1 (lat, lon) and pin 2 (lat, lon)
                File.WriteAllLines(Path.ChangeExtension(image, ".jgw"),
                    new[] { "0.5", "0", "0", "-0.5", "100", "200", "39.69", "-105.05", "39.70", "-105.06" });
                var session = new SynchroStudioTests.Files.ProjectFileTests.Session();
                var model = new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session };
                var project = new CoreProject(model);
                Anchors(project);
                var back = new TBackObj(model) { mBackObjFilename = image };
                double fx = 0, fy = 0, left = 0, top = 0, right = 0, bottom = 0, p1Lat = 0, p1Lon = 0, p2Lat = 0, p2Lon = 0;

                // True only when the world file has pins and the network has a map anchor.
                Assert.True(back.GetBackObjBitmapLocation(project.ActiveNetwork, ref fx, ref fy, ref left, ref top, ref right, ref bottom,
                    ref p1Lat, ref p1Lon, ref p2Lat, ref p2Lon));

                // the north-west pin (39.70, -105.06) is due north of the anchor, the south-east one (39.69, -105.05) due east
                double feetPerDegree = 6371000 * Math.PI / 180 * 3.28084;
                Assert.Equal(0.5, fx);
                Assert.Equal(39.69, p1Lat);
                // The north-west pin shares the anchor's longitude, so left lands on the anchor x.
                // Likewise the south-east pin shares its latitude, so bottom lands on the anchor
                // y.
                Assert.Equal(5000, left, 3);
                // y grows northward: top is 0.01° north of the anchor.
                Assert.Equal(-3000 + 0.01 * feetPerDegree, top, 0);
                Assert.Equal(5000 + 0.01 * feetPerDegree * Math.Cos(39.69 * Math.PI / 180), right, 0);
                Assert.Equal(-3000, bottom, 3);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void WithoutPinsOrAnAnchorTheImageIsNotPlaced()
        {
            string dir = Path.Combine(Path.GetTempPath(), "synchro-back-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string image = Path.Combine(dir, "plan.jpg");
                File.WriteAllLines(Path.ChangeExtension(image, ".jgw"), new[] { "0.5", "0", "0", "-0.5", "100", "200" });
                var session = new SynchroStudioTests.Files.ProjectFileTests.Session();
                var model = new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session };
                var project = new CoreProject(model);
                var anchors = Anchors(project);
                var back = new TBackObj(model) { mBackObjFilename = image };
                double fx = 0, fy = 0, left = 0, top = 0, right = 0, bottom = 0, p1Lat = 0, p1Lon = 0, p2Lat = 0, p2Lon = 0;

                // a world file without pins: the scale and corner are read, the image keeps its own place
                Assert.False(back.GetBackObjBitmapLocation(project.ActiveNetwork, ref fx, ref fy, ref left, ref top, ref right, ref bottom,
                    ref p1Lat, ref p1Lon, ref p2Lat, ref p2Lon));
                Assert.Equal(-0.5, fy);
                Assert.Equal(1000, p1Lat);

                // pins but no map anchor on the network: the world file's corner stands
                File.AppendAllLines(Path.ChangeExtension(image, ".jgw"), new[] { "39.69", "-105.05", "39.70", "-105.06" });
                // Both coordinates invalid is how a network without a map anchor is set up.
                anchors.SetMapAnchor(new SynchroPoint(GrapHelpUnitUnit.SIM_INVALID_INTEGER, GrapHelpUnitUnit.SIM_INVALID_INTEGER));
                Assert.False(back.GetBackObjBitmapLocation(project.ActiveNetwork, ref fx, ref fy, ref left, ref top, ref right, ref bottom,
                    ref p1Lat, ref p1Lon, ref p2Lat, ref p2Lon));
                // 100 is the left corner line of the world file, left unchanged.
                Assert.Equal(100, left);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
