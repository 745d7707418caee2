/*
 * Round-trips the UTDF text files (lanes, phasing, timing and volume tables) between two
 * TwoSignalsNetwork fixtures. It also feeds hand-written files to the readers to check table
 * detection, time filtering, fixed columns, plan scanning and an overlong REF field. Lanes and
 * phasing use record names set to "%any%". Timing and volumes use a cleared TTextFilter narrowed
 * by plan ID, duration or times. Every test works in its own temporary directory, which the
 * constructor creates and Dispose removes with its contents.
 */
using System;
using System.IO;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using Xunit;

namespace SynchroStudioTests.Utdf
{
    public class UtdfFilesTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID for each test instance keeps the fixed file names from colliding between
        /// tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "utdf-" + Guid.NewGuid().ToString("N"));

        public UtdfFilesTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so the CSV and TXT files written inside are removed with
            // the directory.
            Directory.Delete(dir, true);
        }

        private string PathOf(string name) => Path.Combine(dir, name);

        [Fact]
        public void NetworkWrittenToUtdfFilesIsReadBackIntoAFreshNetwork()
        {
            var a = new TwoSignalsNetwork();
            a.LG(1, 3, DirectionEnum.LN_THRU).SetData(2, eLGItem.IT_LANE_GROUP_LANES);
            a.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 640;
            a.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 210;
            a.Phase(1, 2).fmaxSplit = 420;
            a.LG(1, 3, DirectionEnum.LN_THRU).mLaneWidth = 11;
            a.Phase(2, 4).mPhaseYellowTime = 40;
            a.Phase(2, 4).mPhaseMinGreen = 70;

            var lanes = new TLaneFile(a.Net);
            lanes.SetRecordNames(0, "%any%");
            lanes.WriteData(PathOf("LANES.CSV"), 0, new SetOf<eGroupBy>());
            var phasing = new TPhasingFile(a.Net);
            phasing.SetRecordNames(0, "%any%");
            phasing.WriteData(PathOf("PHASING.CSV"), 0, new SetOf<eGroupBy>());
            // The timing file is built with a null view; only the scanning test passes one.
            var timing = new TTimingFile(a.Net, null);
            TTextFilter filt = default;
            // clearFilter resets the struct first, so only the plan ID set next narrows the timing
            // records.
            TextDataUnitUnit.clearFilter(ref filt);
            filt.planID = "PM";
            timing.SetFilter(filt);
            timing.WriteData(PathOf("TIMING.CSV"), 0, new SetOf<eGroupBy>());
            // The fixture has two signals, and the writer is expected to report two records.
            Assert.Equal(2, timing.recsDone);

            var b = new TwoSignalsNetwork();
            var laneIn = new TLaneFile(b.Net);
            laneIn.SetRecordNames(0, "%any%");
            laneIn.ReadData(PathOf("LANES.CSV"), 0);
            // In these tests, DoTempDat follows each lane read before any lane group is checked;
            // the phasing and timing readers are not followed by it.
            laneIn.DoTempDat();
            var phasingIn = new TPhasingFile(b.Net);
            phasingIn.SetRecordNames(0, "%any%");
            phasingIn.ReadData(PathOf("PHASING.CSV"), 0);
            var timingIn = new TTimingFile(b.Net, null);
            // The reader gets the same filter, so it looks for plan PM, the plan that was written.
            timingIn.SetFilter(filt);
            timingIn.ReadData(PathOf("TIMING.CSV"), 0);

            Assert.Equal(2, b.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupLanesNumber);
            Assert.Equal(11, b.LG(1, 3, DirectionEnum.LN_THRU).mLaneWidth);
            // Lane widths are written as bare numbers, without a unit suffix.
            Assert.DoesNotContain(" ft", File.ReadAllText(PathOf("LANES.CSV")));
            Assert.Equal(640, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(210, b.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(40, b.Phase(2, 4).mPhaseYellowTime);
            Assert.Equal(70, b.Phase(2, 4).mPhaseMinGreen);
            Assert.Equal(420, b.Phase(1, 2).fmaxSplit);
            Assert.Equal(2, timingIn.recsDone);
        }

        // The queue and delay times of every detector, not only the first, are written and read back.
        [Fact]
        public void QueueAndDelayOfTheSecondDetectorAreReadBack()
        {
            var a = new TwoSignalsNetwork();
            CoreLaneGroup lg = a.LG(1, 3, DirectionEnum.LN_THRU);
            // Raising the count to 2 makes index 1 a second detector, whose values must survive
            // the round trip.
            lg.mDetectsNumber = 2;
            lg.mLaneGroupDetects[1].queue = 25;
            lg.mLaneGroupDetects[1].Delay = 40;
            var lanes = new TLaneFile(a.Net);
            lanes.SetRecordNames(0, "%any%");
            lanes.WriteData(PathOf("LANES.CSV"), 0, new SetOf<eGroupBy>());

            var b = new TwoSignalsNetwork();
            var laneIn = new TLaneFile(b.Net);
            laneIn.SetRecordNames(0, "%any%");
            laneIn.ReadData(PathOf("LANES.CSV"), 0);
            laneIn.DoTempDat();

            Assert.Equal(25, b.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupDetects[1].queue);
            Assert.Equal(40, b.LG(1, 3, DirectionEnum.LN_THRU).mLaneGroupDetects[1].Delay);
        }

        // Turning movement counts: one record per intersection and hour, read back as counts and set as the
        // volumes of the lane groups (all the data, percentile 0).
        [Fact]
        public void VolumesWrittenAsCountsAreReadBack()
        {
            var a = new TwoSignalsNetwork();
            a.Net.networkScenario.DataDate = new DateTime(2026, 5, 12);
            // The data time is given in minutes after midnight: 17 * 60 = 1020, which is 17:00.
            a.Net.networkScenario.dataTime = 17 * 60;
            a.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 640;
            a.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 210;
            TTextFilter filt = default;
            TextDataUnitUnit.clearFilter(ref filt);
            // A 60-minute duration, which matches the single hour per intersection that the record
            // counts below expect.
            filt.duration = 60;
            var vol = new TVolumeFile(a.Net, null);
            vol.SetFilter(filt);
            vol.WriteData(PathOf("VOLUME.CSV"));

            var b = new TwoSignalsNetwork();
            var volIn = new TVolumeFile(b.Net, null);
            // The same filter struct is cleared again before reading, so the reader no longer has
            // the duration set for writing.
            TextDataUnitUnit.clearFilter(ref filt);
            volIn.SetFilter(filt);
            volIn.ReadData(PathOf("VOLUME.CSV"));
            var log = new AppValidationHandler("Synchro");
            foreach (int n in new[] { 1, 2 })
            {
                // SetIntData puts the counts read for each intersection on its lane groups, one
                // call per node, and log receives its messages.
                volIn.VolDat[n].SetIntData(b.Net.NetNode(n), 0, false, log);
            }

            // Two intersections times one hour gives two records, both when writing and when
            // reading.
            Assert.Equal(2, vol.recsDone);
            Assert.Equal(2, volIn.recsDone);
            Assert.Equal(640, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
            Assert.Equal(210, b.LG(2, 7, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
        }

        // The dialog's hours: a count outside the filter's times is not read.
        [Fact]
        public void CountsOutsideTheFilterTimesAreSkipped()
        {
            // Two one-hour counts for intersection 1, at 1600 and 1700 in HHMM form; only the
            // second falls inside the filter below.
            File.WriteAllLines(PathOf("VOLUME.CSV"), new[]
            {
                "Turning Movement Count",
                "60 Minute Counts",
                "DATE,TIME,INTID,EBT",
                "05/12/2026,1600,1,900",
                "05/12/2026,1700,1,640",
            });
            var b = new TwoSignalsNetwork();
            TTextFilter filt = default;
            TextDataUnitUnit.clearFilter(ref filt);
            // time1 and time2 are minutes after midnight, and 17 * 60 = 1020 is 1700. So the 1600
            // row with 900 is skipped and the row with 640 is kept.
            filt.time1 = 17 * 60;
            filt.time2 = 17 * 60;
            var volIn = new TVolumeFile(b.Net, null);
            volIn.SetFilter(filt);
            volIn.ReadData(PathOf("VOLUME.CSV"));
            volIn.VolDat[1].SetIntData(b.Net.NetNode(1), 0, false, new AppValidationHandler("Synchro"));

            Assert.Equal(1, volIn.recsDone);
            Assert.Equal(640, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
        }

        // A lanes file holding only a timing table: the lane reader finds no table of its own and reads nothing.
        [Fact]
        public void FileWithoutTheTableReadsNoRecords()
        {
            // The file holds only a Timing Plans table, with no lanes table for the reader to
            // find.
            File.WriteAllLines(PathOf("LANES.CSV"), new[]
            {
                "Timing Plans",
                "PLANID,INTID,S1,S2,S3,S4,S5,S6,S7,S8,CL,OFF,LD,REF,CLR",
                "PM,1,,30,,30,,30,,30,60,0,,2,",
            });
            var b = new TwoSignalsNetwork();
            // A marker volume: the test expects 55 to remain, showing that no record was applied.
            b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume = 55;

            var laneIn = new TLaneFile(b.Net);
            laneIn.SetRecordNames(0, "%any%");
            laneIn.ReadData(PathOf("LANES.CSV"), 0);
            laneIn.DoTempDat();

            Assert.Equal(0, laneIn.recsDone);
            Assert.Equal(55, b.LG(1, 3, DirectionEnum.LN_THRU).laneGroupScenario.mLaneGroupVolume);
        }
            // A .TXT file holds the table in fixed columns instead of comma separated values.
        [Fact]
        public void TimingInFixedColumnsIsReadBack()
        {
            var a = new TwoSignalsNetwork();
            // Only phase 6 of signal 2 is changed, to 350, so the value read back can be traced to
            // the file.
            a.Phase(2, 6).fmaxSplit = 350;
            TTextFilter filt = default;
            TextDataUnitUnit.clearFilter(ref filt);
            filt.planID = "AM";
            var timing = new TTimingFile(a.Net, null);
            timing.SetFilter(filt);
            // Written under a .TXT name; the test expects no comma anywhere in the file.
            timing.WriteData(PathOf("TIMING.TXT"));

            var b = new TwoSignalsNetwork();
            var timingIn = new TTimingFile(b.Net, null);
            timingIn.SetFilter(filt);
            timingIn.ReadData(PathOf("TIMING.TXT"));

            Assert.DoesNotContain(",", File.ReadAllText(PathOf("TIMING.TXT")));
            // Two records again, one for each signal, for plan AM.
            Assert.Equal(2, timingIn.recsDone);
            Assert.Equal(350, b.Phase(2, 6).fmaxSplit);
        }
            // The data dialog scans a timing file for its plans (IDataAccView.AddComment), a part per call.
        [Fact]
        public void ScanningListsThePlansOfATimingFile()
        {
            File.WriteAllLines(PathOf("TIMING.CSV"), new[]
            {
                "Timing Plans",
                "PLANID,INTID,S2,S4,S6,S8,CL,OFF,LD,REF,CLR",
                "AM,1,30,30,30,30,60,0,,2,",
                "PM,1,40,20,40,20,60,10,,2,",
            });
            var view = new PlanList();
            // Unlike the other timing readers here, this one gets a view, which collects what the
            // scan reports.
            var scan = new TTimingFile(new TwoSignalsNetwork().Net, view);
            Assert.True(scan.OpenRead(PathOf("TIMING.CSV")));
            // Header state is cleared after opening the file and before the first ScanData call.
            scan.clearHeaderVars();
            // Each ScanData call handles one part of the file, and the loop stops once it returns
            // true, so the empty body just drives the scan to its end.
            while (!scan.ScanData())
            {
            }
            // Dispose releases the reader before the assertions and before the test class deletes
            // the directory.
            scan.Dispose();

            // Plans come back in file order, AM then PM, one per row.
            Assert.Equal(new[] { "AM", "PM" }, view.Plans);
        }

        // A REF field that names more phases than the four rings take is still read (the extra phases are left out).
        [Fact]
        public void TimingWithMoreThanFourReferencePhasesIsRead()
        {
            // The REF value 26262- names five phase digits, one more than the four rings can take.
            File.WriteAllLines(PathOf("TIMING.CSV"), new[]
            {
                "Timing Plans",
                "PLANID,INTID,S2,S4,S6,S8,CL,OFF,LD,REF,CLR",
                "AM,1,40,20,40,20,60,0,,26262-,",
            });
            TTextFilter filt = default;
            TextDataUnitUnit.clearFilter(ref filt);
            filt.planID = "AM";
            var b = new TwoSignalsNetwork();
            var timingIn = new TTimingFile(b.Net, null);
            timingIn.SetFilter(filt);
            timingIn.ReadData(PathOf("TIMING.CSV"));

            Assert.Equal(1, timingIn.recsDone);
            // S2 is 40 in the file, and the split is expected to be 400, ten times the file value.
            Assert.Equal(400, b.Phase(1, 2).fmaxSplit);
        }

        /// <summary>
        /// A view that records only comments; its date and time methods do nothing, and its getters
        /// return an empty comment and the CSV style.
        /// </summary>
        private sealed class PlanList : IDataAccView
        {
            public readonly System.Collections.Generic.List<string> Plans = new System.Collections.Generic.List<string>();

            /// <summary>
            /// Each scanned plan arrives as one AddComment call and is appended in order.
            /// </summary>
            public void AddComment(string str) => Plans.Add(str);

            public void AddDate(long dat)
            {
            }

            public void AddTime(long t, int dur)
            {
            }

            public string GetComment() => string.Empty;

            public TVolumeStyle GetVolumeStyle() => TVolumeStyle.vsCSV;
        }
    }
}
