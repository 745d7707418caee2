/*
 * Checks that an offline Bing map background survives a save and reopen of a project, and that it
 * scales correctly when the project is converted from feet to metric. One SettingsFile instance is
 * the settings manager and defaults provider for every project these tests build. What a saving
 * project writes into it is therefore exactly what an opening project reads. WithOfflineBingMap
 * sets the background type, one region, the anchor and one registered tile on a project. The first
 * test saves and reopens that project, the second round-trips only the background list through
 * WriteToSTX and ReadFromSTX, and the third runs ConvertUnits. Each test instance gets its own
 * temporary folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudio.Graphics;
using Xunit;

namespace SynchroStudioTests.Maps
{
    // The map background is saved with the project: the background type, the Bing regions and the offline Bing
    // anchor in the project file, the background objects (Bing tiles, images) in the project's settings file.
    public class BingBackgroundProjectTests : IDisposable
    {
        // The project's settings file (.sim/.ini), shared by the project that saves and the one that opens.
        private sealed class SettingsFile : ISimSettings, ISimSettingsManager, IDefaultsProjectProvider
        {
            /// <summary>
            /// Keys are stored as "section/key" in memory only; xUnit builds a new class instance
            /// per test, so each test starts with an empty store.
            /// </summary>
            private readonly Dictionary<string, string> FValues = new Dictionary<string, string>();
            public void WriteString(string section, string key, string value) => FValues[section + "/" + key] = value;
            public void WriteInteger(string section, string key, int value) => WriteString(section, key, value.ToString());
            /// <summary>
            /// Booleans are kept as "1" or "0"; ReadBool compares against "1", so any other stored
            /// text reads as false.
            /// </summary>
            public void WriteBool(string section, string key, bool value) => WriteString(section, key, value ? "1" : "0");
            public string ReadString(string section, string key, string defaultValue) => FValues.TryGetValue(section + "/" + key, out var v) ? v : defaultValue;
            /// <summary>
            /// ReadString with a null default gives null for a missing key, which int.TryParse
            /// rejects, so both a missing key and non-numeric text return the default.
            /// </summary>
            public int ReadInteger(string section, string key, int defaultValue) => int.TryParse(ReadString(section, key, null), out int v) ? v : defaultValue;
            public double ReadFloat(string section, string key, double defaultValue) => double.TryParse(ReadString(section, key, null), out double v) ? v : defaultValue;
            public bool ReadBool(string section, string key, bool defaultValue) => ReadString(section, key, defaultValue ? "1" : "0") == "1";
            /// <summary>
            /// Returns whole "section/key" strings, not bare key names; the "/" in the prefix stops
            /// "Back70:" from also matching a section such as "Back701:".
            /// </summary>
            public string[] ReadSection(string section) => FValues.Keys.Where(k => k.StartsWith(section + "/")).ToArray();
            /// <summary>
            /// ReadSection materialises the keys with ToArray, so removing them here does not
            /// change the dictionary while it is being enumerated.
            /// </summary>
            public void EraseSection(string section) { foreach (string k in ReadSection(section)) FValues.Remove(k); }
            public bool SectionExists(string section) => ReadSection(section).Length > 0;
            public void Dispose() { }
            /// <summary>
            /// The same instance serves every project, every network and the defaults, which is
            /// what lets a reopened project find the saving project's settings.
            /// </summary>
            public ISimSettings GetSettingsForProject(CoreProject project) => this;
            public ISimSettings GetSettingsForV11Network(CoreNetwork network) => this;
            public ISimSettings GetSettingsForDefaults() => this;
            public void ClearSettings(CoreProject project) { }
            public void ConvertVersion(SynchroProjectModel model, CoreProject project, string target, bool multipleInSource, bool multipleInTarget) { }
            public Guid DefaultNetworkID => Guid.Empty;
            public int DefaultIniFileVersion => 120;
            /// <summary>
            /// Reports success without loading anything, so no defaults project changes the values
            /// under test.
            /// </summary>
            public Result<int> LoadDefaultsProject(CoreProject project, string user = "") => Result.Ok(0);
            public bool IsProjectDefaultsProject(CoreProject project) => false;
            public void DefaultsProjectChanged() { }
        }

        /// <summary>
        /// The "N" GUID format has no dashes, which gives a unique folder name for each test
        /// instance.
        /// </summary>
        private readonly string FDir = Path.Combine(Path.GetTempPath(), "synchro-bing-" + Guid.NewGuid().ToString("N"));
        private readonly SettingsFile FSettings = new SettingsFile();

        public BingBackgroundProjectTests()
        {
            Directory.CreateDirectory(FDir);
        }

        public void Dispose()
        {
            // Recursive delete, so the saved project file and anything written beside it go too.
            Directory.Delete(FDir, true);
        }

        private CoreProject NewProject()
        {
            // Each call gives a new model with a new GUID, but the same shared FSettings.
            return new CoreProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = FSettings, DefaultsProjectProvider = FSettings });
        }

        private static LatLon At(double latitude, double longitude) => new LatLon { Latitude = latitude, Longitude = longitude };

        // An offline Bing map: one region, the anchor, and one downloaded tile registered as a background object.
        private static CoreProject WithOfflineBingMap(CoreProject project)
        {
            project.BackgroundMapType = eBackgroundMapType.bmtOffline;
            // Only region 0 is filled; the first test relies on region 1 staying unused after the
            // reopen.
            project.BingRegions[0] = new BingRegion { Name = "Downtown", MapPt1 = At(39.70, -105.06), MapPt2 = At(39.69, -105.05), zoom_level = 17, Used = true };
            project.saveBingAnchorLatLon = At(39.69, -105.06);
            // The anchor's network point (5000, -3000) is the same point the tile's left and top
            // edges and the node in the metric test use.
            project.saveBingAnchorPoint = new SynchroPoint(5000, -3000);
            var tile = new TBackObj(project.ProjectModel) { mBackObjFilename = "bing_17_0320101" };
            // The tests read back from this call a left edge of 5000, a right edge of 7806, 3.5
            // feet per pixel in X and a second-corner longitude of -105.05.
            tile.SetBackObjBitmap(5000, 648, 7806, -3000, 3.5, 4.5, 39.70, -105.06, 39.69, -105.05);
            project.mNetBackObjList.Add(tile);
            return project;
        }

        [Fact]
        public void AnOfflineBingMapOpensWithItsRegionAnchorAndTiles()
        {
            string file = Path.Combine(FDir, "bing.syn");
            // The project file holds the type, regions and anchor; the tile goes to FSettings,
            // which the opening project also uses.
            Assert.True(WithOfflineBingMap(NewProject()).SaveFile(file, file, false, (int)FileTypeNames.ftNETx, Guid.Empty, false).Success);

            CoreProject opened = NewProject();
            Result<int> result = opened.LoadFile(file);

            Assert.True(result.Success, result.Error);
            Assert.Equal(eBackgroundMapType.bmtOffline, opened.BackgroundMapType);
            Assert.Equal("Downtown", opened.BingRegions[0].Name);
            Assert.Equal(17, opened.BingRegions[0].zoom_level);
            Assert.Equal(-105.05, opened.BingRegions[0].MapPt2.Longitude);
            Assert.True(opened.BingRegions[0].Used);
            Assert.False(opened.BingRegions[1].Used);
            Assert.Equal(39.69, opened.saveBingAnchorLatLon.Latitude);
            Assert.Equal(-3000, opened.saveBingAnchorPoint.Y);
            // Fetches every background object by index; Assert.Single fails if the reopen produced
            // no tile or several.
            TBackObj tile = Assert.Single(Enumerable.Range(0, opened.mNetBackObjList.Count).Select(opened.mNetBackObjList.GetBackObj));
            Assert.True(tile.IsBing());
            Assert.Equal(7806, tile.mBackObjRight);
            Assert.Equal(-105.05, tile.BackObjPoint2Lon());
        }

        // The background list in the settings file as the program writes it (SIM_BackObjList): "Number" and
        // "BackInfo{i}", the Bing tiles before the other backgrounds; read back in that order.
        [Fact]
        public void TheBackgroundListIsWrittenAsTheProgramWritesIt()
        {
            CoreProject project = NewProject();
            // The plain image is added before the Bing tile, yet the read-back below expects the
            // tile at index 0, so the write order puts Bing tiles first whatever order they were
            // added in.
            project.mNetBackObjList.Add(new TBackObj(project.ProjectModel) { mBackObjFilename = "site.jpg" });
            WithOfflineBingMap(project);

            // The same section name is used for writing and reading, because the list only exists
            // under that section.
            project.mNetBackObjList.WriteToSTX(FSettings, "Back70:");
            var read = new SimBackObjList(project.ProjectModel);
            read.ReadFromSTX(FSettings, "Back70:");

            Assert.Equal(2, FSettings.ReadInteger("Back70:", "Number", 0));
            // Fields in a BackInfo entry are separated by semicolons; the tile's file name appears
            // as one of them.
            Assert.Contains(";bing_17_0320101;", FSettings.ReadString("Back70:", "BackInfo0", ""));
            Assert.Equal(2, read.Count);
            Assert.True(read.GetBackObj(0).IsBing());
            Assert.Equal("site.jpg", read.GetBackObj(1).mBackObjFilename);
        }

        // Feet to metric: the map's network units become decimeters; the offline anchor point, the background
        // tiles, the nodes and the network manager's lengths scale alike (a node at the anchor stays at it); an
        // unset live anchor stays as it is.
        [Fact]
        public void ConvertingTheProjectToMetricScalesTheAnchorAndTiles()
        {
            var model = new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = FSettings, DefaultsProjectProvider = FSettings };
            // A SynProject has an ActiveNetwork on which a node can be built and ConvertUnits can
            // run.
            var project = new SynProject(model, false);
            WithOfflineBingMap(project);
            // The node sits on the anchor point, so after conversion it must still coincide with
            // the converted anchor.
            project.ActiveNetwork.BuildNode(eObjType.OT_NODE, 1).mCNodePoint = new PointInfo { x = 5000, y = -3000 };
            var netManager = new TNetworkManager(project);
            netManager.SetMapAnchor(project.saveBingAnchorPoint);
            // IntRad is captured in feet before conversion, for the scaled comparison at the end.
            short intRad = netManager.IntRad;
            // The manager is attached to the model so that ConvertUnits also reaches its anchor
            // and lengths.
            model.NetManager = netManager;

            project.ConvertUnits(true);

            Assert.True(project.ActiveNetwork.mIsMetric);
            // 5000 ft × 3.048 dm/ft = 15240 and -3000 × 3.048 = -9144; the integer anchor lands
            // exactly on these values.
            Assert.Equal(15240, project.saveBingAnchorPoint.X);
            Assert.Equal(-9144, project.saveBingAnchorPoint.Y);
            // The live anchor was never set, so it stays at 0 rather than being scaled.
            Assert.Equal(0, project.LiveBingAnchorPoint.X);
            TBackObj tile = project.mNetBackObjList.GetBackObj(0);
            // The tile edge is a double: 5000 / 0.328084 ≈ 15239.9995, compared to six places
            // instead of being rounded to 15240.
            Assert.Equal(5000 / 0.328084, tile.BackObjLeft, 6);
            Assert.Equal(3.5 / 0.328084, tile.FeetPerPixelX, 6);
            Assert.Equal(15240, project.ActiveNetwork.NetNode(1).mCNodePoint.x);
            Assert.Equal(-9144, project.ActiveNetwork.NetNode(1).mCNodePoint.y);
            Assert.Equal(project.saveBingAnchorPoint.X, netManager.GetMapAnchor().X);
            // IntRad is a short, so the scaled radius is rounded to a whole number.
            Assert.Equal(Math.Round(intRad / 0.328084), netManager.IntRad);
        }
    }
}
