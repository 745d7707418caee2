/*
 * Writes a small timing CSV and a volume CSV into a folder of its own. Each file is scanned
 * through the network's file readers into ScannedData, and the test checks the choice lists the
 * interval view model builds from what was collected. The plans are written PM before AM and the
 * times 1700 before 0730, so the expected lists show that both come out sorted and that times
 * print with four digits. The folder is made in the constructor and removed with its files in
 * Dispose, once per test.
 */
using System;
using System.IO;
using SynchroStudio.SimTraffic.ViewModels;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioTests.Utdf;
using Xunit;

namespace SynchroStudioTests.SimTraffic
{
    public class IntervalViewModelTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's files apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "intvl-" + Guid.NewGuid().ToString("N"));

        public IntervalViewModelTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // The intervals grid offers the plan IDs of the timing file and the start times of the volume file that the
        // data access window scanned (TParamWnd.UpdateCombos), the times as HHMM.
        [Fact]
        public void IntervalChoicesAreThePlansAndStartTimesOfTheDataFiles()
        {
            string timing = Path.Combine(dir, "TIMING.CSV"), volume = Path.Combine(dir, "VOLUME.CSV");
            File.WriteAllLines(timing, new[]
            {
                "Timing Plans",
                "PLANID,INTID,S2,S4,S6,S8,CL,OFF,LD,REF,CLR",
                "PM,1,40,20,40,20,60,10,,2,",
                "AM,1,30,30,30,30,60,0,,2,",
            });
            File.WriteAllLines(volume, new[]
            {
                "Turning Movement Count",
                "60 Minute Counts",
                "DATE,TIME,INTID,EBT",
                "05/12/2026,1700,1,640",
                "05/12/2026,0730,1,900",
            });
            // ScannedData collects plan IDs and start times as the readers report them. The
            // network comes from TwoSignalsNetwork.
            var found = new ScannedData();
            var net = new TwoSignalsNetwork().Net;
            Scan(new TTimingFile(net, found), timing);
            Scan(new TVolumeFile(net, found), volume);

            var intvl = new IntervalViewModel { PlanList = found.Plans, TimeList = found.Times };
            intvl.UpdateTimePlanIDComboValues();
            intvl.UpdateDataStartTimeComboValues();

            Assert.Equal(new[] { "AM", "PM" }, intvl.TimePlanIDComboValues);
            Assert.Equal(new[] { "0730", "1700" }, intvl.DataStartTimeComboValues);
        }

        private static void Scan(TSmartTextFile file, string path)
        {
            Assert.True(file.OpenRead(path));
            // The reader's header state is reset after opening and before the first scan.
            file.clearHeaderVars();
            // ScanData is called until it returns true, reading the file through to its end.
            // Dispose then closes it.
            while (!file.ScanData())
            {
            }
            file.Dispose();
        }

        // what the data access window keeps of a scan: plan IDs sorted once each, times sorted once each
        private sealed class ScannedData : IDataAccView
        {
            /// <summary>
            /// Plan IDs are kept sorted, and a repeated ID is dropped.
            /// </summary>
            public readonly TStringList Plans = new TStringList { Sorted = true, Duplicates = TStrings.Duplicate.dupIgnore };
            public readonly TIntegerValuesSortedList Times = new TIntegerValuesSortedList();

            /// <summary>
            /// Plan IDs arrive through AddComment.
            /// </summary>
            public void AddComment(string str) => Plans.Add(str, null);

            public void AddDate(long dat)
            {
            }

            /// <summary>
            /// Only the start time is kept, cast to int; the duration is dropped.
            /// </summary>
            public void AddTime(long t, int dur) => Times.AddIntegerValueToSortedList((int)t);

            public string GetComment() => string.Empty;

            public TVolumeStyle GetVolumeStyle() => TVolumeStyle.vsCSV;
        }
    }
}
