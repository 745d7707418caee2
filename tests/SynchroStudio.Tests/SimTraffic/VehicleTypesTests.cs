/*
 * Tests TVehicleTypes, which loads, edits and saves vehicle and driver parameters, and draws
 * random vehicle, driver and payment types. No project is passed to TVehicleTypes. Instead
 * OpenProject installs a SimProject as the desktop session's current project, backed by an
 * in-memory settings store the test can inspect. The collection attribute puts these tests with
 * others that share SynchroDesktopSession, because each one replaces its current project.
 */
using System;
using System.Collections.Generic;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    // SimTraffic's vehicle and driver parameters (TParamWnd pages 0 and 1): the types, the scenario's settings
    // and the acceleration tables of accels.csv.
    [Collection("SynchroDesktopSession")]
    public class VehicleTypesTests
    {
        /// <summary>
        /// An in-memory ISimSettings keyed "section/key" that stores everything as strings. Reads
        /// fall back to the default when a key is missing or fails to parse. Floats are parsed with
        /// the invariant culture. ReadSection always returns an empty array.
        /// </summary>
        internal sealed class Settings : ISimSettings
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public void WriteString(string section, string key, string value) => Values[section + "/" + key] = value;
            public void WriteInteger(string section, string key, int value) => WriteString(section, key, value.ToString());
            public void WriteBool(string section, string key, bool value) => WriteString(section, key, value ? "1" : "0");
            public string ReadString(string section, string key, string defaultValue) => Values.TryGetValue(section + "/" + key, out var v) ? v : defaultValue;
            public int ReadInteger(string section, string key, int defaultValue) => int.TryParse(ReadString(section, key, null), out int v) ? v : defaultValue;
            public double ReadFloat(string section, string key, double defaultValue) => double.TryParse(ReadString(section, key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : defaultValue;
            /// <summary>
            /// A missing key yields the default as "1" or "0". Any stored string other than "1"
            /// reads as false.
            /// </summary>
            public bool ReadBool(string section, string key, bool defaultValue) => ReadString(section, key, defaultValue ? "1" : "0") == "1";
            public string[] ReadSection(string section) => Array.Empty<string>();
            /// <summary>
            /// The keys are copied to a list first, because removing from a Dictionary while
            /// enumerating it throws.
            /// </summary>
            public void EraseSection(string section) { foreach (string k in System.Linq.Enumerable.ToList(Values.Keys)) if (k.StartsWith(section + "/")) Values.Remove(k); }
            /// <summary>
            /// A section exists when any key starts with its name and a slash. An empty store has
            /// none.
            /// </summary>
            public bool SectionExists(string section) => Values.Keys is var keys && System.Linq.Enumerable.Any(keys, k => k.StartsWith(section + "/"));
            public void Dispose() { }
        }

        /// <summary>
        /// Returns the same Settings for the project, for V11 networks and for defaults, so a value
        /// written through one is read through the others. LoadDefaultsProject succeeds with 0
        /// without loading anything.
        /// </summary>
        internal sealed class Session : ISimSettingsManager, IDefaultsProjectProvider
        {
            public readonly Settings Ini = new Settings();
            public ISimSettings GetSettingsForProject(CoreProject project) => Ini;
            public ISimSettings GetSettingsForV11Network(CoreNetwork network) => Ini;
            public ISimSettings GetSettingsForDefaults() => Ini;
            public void ClearSettings(CoreProject project) { }
            public void ConvertVersion(SynchroProjectModel model, CoreProject project, string target, bool multipleInSource, bool multipleInTarget) { }
            public Guid DefaultNetworkID => Guid.Empty;
            public int DefaultIniFileVersion => 120;
            public Result<int> LoadDefaultsProject(CoreProject project, string user = "") => Result.Ok(0);
            public bool IsProjectDefaultsProject(CoreProject project) => false;
            public void DefaultsProjectChanged() { }
        }

        /// <summary>
        /// Sets the units on the active network before publishing the project. The asserts show
        /// that TVehicleTypes reads these units and settings from the current project. The returned
        /// session lets a test inspect what was saved.
        /// </summary>
        internal static Session OpenProject(bool metric)
        {
            var session = new Session();
            var project = new SimProject(new SynchroProjectModel(Guid.NewGuid()) { SimSettingsManager = session, DefaultsProjectProvider = session });
            project.ActiveNetwork.mIsMetric = metric;
            SynchroDesktopSession.ProjectModel.CurrentProject = project;
            return session;
        }

        [Fact]
        public void EditedTypesAreSavedForTheScenarioAndLoadedBackWithTheFileAccelerations()
        {
            OpenProject(false);
            var types = new TVehicleTypes();
            types.LoadDriverVehicles(true);
            var copy = new TVehicleTypes();
            // After the copy is edited, the original still reports 160, so Assign copies the
            // values rather than sharing the type objects.
            copy.Assign(types);
            copy.vehTypes[0].length10 = 170;
            copy.mDriverTypes[9].yellowDecel = 7.5;
            Assert.Equal(160, types.GetVehicleLength10(0));

            // Only the assigned-back values reach the save. The fresh instance loaded next sees
            // them only if SaveDriverVehicles wrote them to the settings.
            types.Assign(copy);
            types.SaveDriverVehicles();
            var loaded = new TVehicleTypes();
            loaded.LoadDriverVehicles(false);

            Assert.Equal(170, loaded.GetVehicleLength10(0));
            Assert.Equal(7.5, loaded.GetYellowDecelRate(9));
            Assert.Equal(7, loaded.minYellowReact);
            Assert.Equal(17, loaded.maxYellowReact);
            // Car1 (table 1): 10 ft/s^2 standing, 7.0 at 30 mph (440 tenths of ft/s), 7.75 at 25 mph
            Assert.Equal(10.0, loaded.GetMaxSpeedAccel(0, 0), 6);
            Assert.Equal(7.0, loaded.GetMaxSpeedAccel(0, 440), 6);
            // Dividing by 30.0 keeps the speed at 366.67 tenths, where integer division would
            // truncate it to 366.
            Assert.Equal(7.75, loaded.GetMaxSpeedAccel(0, 440 * 25 / 30.0), 6);
            // At 2000 tenths, 200 ft/s, well above 30 mph, the rate is still positive at 1.5.
            Assert.Equal(1.5, loaded.GetMaxSpeedAccel(0, 2000), 6);
        }

        [Fact]
        public void MetricScenarioFleetsDriversAndPayments()
        {
            Session session = OpenProject(true);
            var types = new TVehicleTypes();
            types.LoadDriverVehicles(false);
            // 160 × 3.048 = 487.68, rounded to 488: the same factor the next line applies to the
            // 10 ft/s² acceleration.
            Assert.Equal(488, types.GetVehicleLength10(0));
            Assert.Equal(10.0 * 3.048, types.GetMaxSpeedAccel(0, 0), 6);
            types.SaveDriverVehicles();
            // In metric, the saved section name begins with this prefix.
            Assert.Contains(session.Ini.Values.Keys, k => k.StartsWith("VehiclesM60-{"));

            // A fixed seed makes the 200 draws repeat on every run.
            SynchroDesktopSession.ProjectModel.Random.RandSeed = 42;
            var drivers = new int[10];
            for (int n = 0; n < 200; n++)
            {
                // Driver starts at -1 and comes back through ref as an index into the 10-element
                // counts array.
                int driver = -1;
                int heavy = types.GetNewVehType(ref driver, eFleet.FL_HV);
                Assert.Equal(eFleet.FL_HV, types.GetFleetEnum(heavy));
                Assert.InRange(heavy, 2, 6);
                types.GetNewVehType(ref driver, eFleet.FL_CAR);
                drivers[driver]++;
                // With argument 2, a payment is always within PAY_CASH..PAY_EXACT but never
                // PAY_EXACT itself.
                Assert.InRange(types.GetNewPayment(2), TVehicleTypes.PAY_CASH, TVehicleTypes.PAY_EXACT);
                Assert.NotEqual(TVehicleTypes.PAY_EXACT, types.GetNewPayment(2));
            }
            // Over 200 cars, each of the 10 driver types must be drawn at least once.
            Assert.All(drivers, count => Assert.True(count > 0));
        }
    }
}
