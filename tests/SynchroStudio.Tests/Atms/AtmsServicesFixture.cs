/*
 * Sets up the services shared by the ATMS tests and builds the timing data they exchange. xUnit
 * creates one AtmsServicesFixture for the "ATMS" collection and hands that instance to every test
 * class in it, so all of them use one AtmsLocalServices and one registry file. AtmsTimingPlans
 * assembles one intersection's TimingPlan from small row builders, and SynchroUploadData runs that
 * plan through SynchroIntermediate and pads the result to fixed 32-wide arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Synchro.ATMS.COMWrapper.Class;
using Synchro.ATMS.Integration.Model;
using Synchro.ATMS.ControllerModel.Enum;
using Synchro.ATMS.ControllerModel.SynchroIntegration;
using Synchro.ATMS.Stubs;
using Xunit;

namespace SynchroStudioTests.Atms
{
    /// <summary>
    /// The services of the ATMS tests: Azurite (started by .ci/run) and the stand-ins of stubs/AtmsServices on this
    /// machine; the registry stand-in writes to a file of its own.
    /// </summary>
    public sealed class AtmsServicesFixture : IDisposable
    {
        public AtmsServicesFixture()
        {
            RegistryFile = Path.Combine(Path.GetTempPath(), "synchro-atms-tests-" + Guid.NewGuid().ToString("N") + ".json");
            // Set before AtmsLocalServices is constructed, so the variable already names this
            // run's file when the services start.
            Environment.SetEnvironmentVariable("SYNCHRO_REGISTRY_FILE", RegistryFile);
            Services = new AtmsLocalServices();
        }

        public string RegistryFile { get; }
        public AtmsLocalServices Services { get; }

        public void Dispose()
        {
            Services.Dispose();
            // File.Delete does not throw when the file was never created, so disposal still
            // succeeds if nothing wrote to the registry.
            File.Delete(RegistryFile);
        }
    }

    [CollectionDefinition("ATMS")]
    public class AtmsCollection : ICollectionFixture<AtmsServicesFixture>
    {
    }

    /// <summary>
    /// A controller timing plan of one intersection (8 phases in two rings, two coordination patterns picked by the
    /// advanced schedule: weekdays run day plan 1, pattern 1 from 06:00 and pattern 2 from 15:00; weekends run pattern 2).
    /// </summary>
    public static class AtmsTimingPlans
    {
        private static Dictionary<string, T[]> Table<T>(params T[] records)
        {
            return new Dictionary<string, T[]>() { { "TABLE1", records } };
        }

        /// <summary>
        /// When weekdays is true, MON to FRI are on and SAT and SUN off; when it is false, the
        /// reverse. Every month and every day of the month is on, so Schedule(2, 2, false) gives a
        /// row that is active only on weekends.
        /// </summary>
        private static Adv_Schedule Schedule(int tod, int plan, bool weekdays)
        {
            Toggle weekday = weekdays ? Toggle.On : Toggle.Off;
            Toggle weekend = weekdays ? Toggle.Off : Toggle.On;
            Adv_Schedule schedule = new Adv_Schedule()
            {
                TOD = tod, Plan = plan,
                MON = weekday, TUE = weekday, WED = weekday, THU = weekday, FRI = weekday, SAT = weekend, SUN = weekend,
                JAN = Toggle.On, FEB = Toggle.On, MAR = Toggle.On, APR = Toggle.On, MAY = Toggle.On, JUN = Toggle.On,
                JUL = Toggle.On, AUG = Toggle.On, SEP = Toggle.On, OCT = Toggle.On, NOV = Toggle.On, DEC = Toggle.On
            };
            // The day-of-month toggles are properties named _01 to _31. A missing one makes
            // GetProperty return null and SetValue throw NullReferenceException.
            for (int day = 1; day <= 31; day++)
                typeof(Adv_Schedule).GetProperty("_" + day.ToString("00")).SetValue(schedule, Toggle.On);
            return schedule;
        }

        /// <summary>
        /// Makes one row per time, numbered from 1. Rows 2 and 6 (index 1 and 5) are the
        /// coordinated phases, so Splits(20, 25, ...) gives phase 2 a split time of 25 marked
        /// Coord_Phase Yes.
        /// </summary>
        private static Splits_Expanded[] Splits(params int[] times)
        {
            Splits_Expanded[] splits = new Splits_Expanded[times.Length];
            for (int i = 0; i < times.Length; i++)
            {
                splits[i] = new Splits_Expanded()
                {
                    SPLIT_EXPANDED = i + 1,
                    Time = times[i],
                    Mode = (LOOKUP_136)2,
                    Coord_Phase = (i == 1 || i == 5) ? LOOKUP_16.Yes : LOOKUP_16.No
                };
            }
            return splits;
        }

        public static TimingPlan TwoPatternIntersection()
        {
            // Phases pair up by (phase - 1) / 2: phases 1 and 2 take {5, 6}, 3 and 4 take {7, 8},
            // 5 and 6 take {1, 2}, and 7 and 8 take {3, 4}. Phases 1 to 4 form ring 1 and phases 5
            // to 8 form ring 2.
            int[][] concurrent = { new[] { 5, 6 }, new[] { 7, 8 }, new[] { 1, 2 }, new[] { 3, 4 } };
            Phase_Times_and_Options[] phases = new Phase_Times_and_Options[8];
            for (int phase = 1; phase <= 8; phase++)
            {
                int[] concur = concurrent[(phase - 1) / 2];
                phases[phase - 1] = new Phase_Times_and_Options()
                {
                    PHASE = phase, Enable_P = Toggle.On, Ring = phase <= 4 ? 1 : 2,
                    Concur_1 = concur[0], Concur_2 = concur[1],
                    Min_Grn = 5, Max_1 = 30, Yel_Clr = 4.0f, Red_Clr = 1.0f, Gap_Ext = 3.0f, Walk = 7, Ped_Clr = 12,
                    Min_Recall = phase == 2 || phase == 6 ? Toggle.On : Toggle.Off, Max_Recall = Toggle.Off,
                    Ped_Recall = Toggle.Off, Dual_Entry = Toggle.Off
                };
            }

            // Each split table sums per ring to its pattern's cycle: table 1 gives 20 + 25 + 20 +
            // 25 = 90 for pattern 1, and table 2 gives 22 + 28 + 22 + 28 = 100 for pattern 2. Day
            // plan 1 switches to pattern 1 at 06:00 and to pattern 2 at 15:00.
            return new TimingPlan()
            {
                Phase_Times_and_Options = Table(phases),
                Ring_Sequences = Table(
                    new Ring_Sequences() { RING = 1, Ring_P1 = 1, Ring_P2 = 2, Ring_P3 = 3, Ring_P4 = 4 },
                    new Ring_Sequences() { RING = 2, Ring_P1 = 5, Ring_P2 = 6, Ring_P3 = 7, Ring_P4 = 8 }),
                Patterns = Table(
                    new Patterns() { PATTERN = 1, Cycle = 90, Offset = 10, Split = 1, Seqnc = 1 },
                    new Patterns() { PATTERN = 2, Cycle = 100, Offset = 0, Split = 2, Seqnc = 1 }),
                Splits_Expanded = new Dictionary<string, Splits_Expanded[]>()
                {
                    { "TABLE1", Splits(20, 25, 20, 25, 20, 25, 20, 25) },
                    { "TABLE2", Splits(22, 28, 22, 28, 22, 28, 22, 28) }
                },
                Pattern_Tran_CoorPhs = Table(
                    new Pattern_Tran_CoorPhs() { PATTERN = 1, Off_Ref = (LOOKUP_140)1 },
                    new Pattern_Tran_CoorPhs() { PATTERN = 2, Off_Ref = (LOOKUP_140)1 }),
                Coordination_Modes_Plus = Table(new Coordination_Modes_Plus() { PARM = 1, ForceOffMode = (LOOKUP_135)1 }),
                Unit_Parms = Table(new Unit_Parms() { PARM = 1, Free_Ring_Sequence = 1 }),
                Adv_Schedule = Table(Schedule(1, 1, true), Schedule(2, 2, false)),
                Day_Plan = new Dictionary<string, Day_Plan[]>()
                {
                    { "TABLE1", new[] { new Day_Plan() { EVENT = 1, Hour = 6, Minute = 0, Action = 1 }, new Day_Plan() { EVENT = 2, Hour = 15, Minute = 0, Action = 2 } } },
                    { "TABLE2", new[] { new Day_Plan() { EVENT = 1, Hour = 0, Minute = 0, Action = 2 } } }
                },
                Actions = Table(new Actions() { ACTION = 1, Pattern = 1 }, new Actions() { ACTION = 2, Pattern = 2 })
            };
        }

        // Synchro's timing of the intersection (pattern 1) as the upload takes it: the staging data laid out as Synchro's side hands it over: 32 phases, split programs by number, 32 overlaps.
        public static string SynchroUploadData()
        {
            SynchroIntermediate intermediate = new SynchroIntermediate();
            // The time passed lies on a weekday, after the day plan's 06:00 event and before its
            // 15:00 one, which is the span the schedule gives to pattern 1.
            intermediate.ImportATMSJSON(new DataContractAccess() { FTimingPlan = TwoPatternIntersection() }.ToJson(), new DateTime(2026, 12, 10, 8, 30, 0));
            JObject staging = JObject.FromObject(intermediate);
            // This is the row index at which the one split row is placed below. If it is 1, row 1
            // holds the split times and rows 0 and 2 to 31 are zeros.
            int split = staging.Value<int>("Patterns_Split");
            foreach (JProperty property in staging.Properties().Where(p => p.Name.StartsWith("Phase_Times_And_Options_")).ToList())
            {
                JArray values = (JArray)property.Value;
                // Each Phase_Times_And_Options_ array becomes exactly 32 long: missing or null
                // entries turn into 0, and any entries past the 32nd are dropped.
                property.Value = new JArray(Enumerable.Range(0, 32).Select(i => i < values.Count && values[i].Type != JTokenType.Null ? values[i] : new JValue(0)));
            }
            foreach (string name in new[] { "Splits_Expanded_Coord_Phase", "Splits_Expanded_Mode", "Splits_Expanded_Time" })
            {
                JArray row = (JArray)staging[name][0];
                // Only row 0 of each split array is kept. It is placed at row split of a 32 by 32
                // grid and cut or zero-padded to 32 columns.
                staging[name] = new JArray(Enumerable.Range(0, 32).Select(r => new JArray(Enumerable.Range(0, 32).Select(i => r == split && i < row.Count && row[i].Type != JTokenType.Null ? row[i] : new JValue(0)))));
            }
            staging["Overlap_Programming_Inc"] = new JArray(Enumerable.Range(0, 32).Select(r => new JArray(Enumerable.Repeat(0, 32))));
            return staging.ToString();
        }
    }
}
