using System;
using System.Globalization;
using System.IO;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioTests.Optimization;
using Xunit;

namespace SynchroStudioTests.Tools
{
    // The append dialog's MOE summary (SynMOEModel.SetAppendMOERawData, WriteRawSummaryByCycle) on the three-signal arterial.
    public class AppendMOESummaryTests
    {
        // The lane groups' rows add up, per cycle, to the network's delay; the file is named with the option's prefix.
        [Fact]
        public void SummaryByCycleAddsUpTheNetworkDelay()
        {
            var a = new ArterialNetwork(new[] { 0, 1000, 2000 });
            // Prefix id 1 gives the "Cyc_" file name that is checked below.
            var db = new SynMOEModel(null) { FilePrefixID = 1 };
            db.SetTimeStamp();
            db.ResetRawSummary();
            db.SetAppendMOERawData(a.Net, db.sqliteTblRawMOESummary);
            // The Guid keeps runs that happen together from writing the same file.
            string file = Path.Combine(Path.GetTempPath(), db.GetFilePrefix() + Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                db.WriteRawSummaryByCycle(file);
                string[] lines = File.ReadAllLines(file);
                Assert.Equal("Cycle,Volume,Delay,Stops", lines[0]);
                Assert.Equal(2, lines.Length);  // the three signals run one cycle
                // The fields are split on commas, so the delay has to be written with a point as
                // its decimal sign.
                double delay = double.Parse(lines[1].Split(',')[2], CultureInfo.InvariantCulture);
                Assert.Equal(a.Net.SumOfNetworkNodesDelay(), delay, 6);
                Assert.StartsWith("Cyc_", Path.GetFileName(file));
            }
            finally
            {
                // The file is removed even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
