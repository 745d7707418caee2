/*
 * Runs the built ResetRegistry.exe under Mono with HOME pointed at a new folder, so each test
 * starts from an empty Mono registry. It then reads the keys back with a small compiled registry
 * tool. Every folder created is listed and deleted in Dispose.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SynchroStudioTests.SmallPrograms
{
    /// <summary>ResetRegistry run as `mono ResetRegistry.exe` against a fresh Mono registry (a new HOME).</summary>
    public class ResetRegistryTests : System.IDisposable
    {
        readonly List<string> dirs = new List<string>();

        public void Dispose() => dirs.ForEach(d => Directory.Delete(d, true));

        /// <summary>
        /// These are the four subkeys under synchro12.ini that are read back and expected.
        /// </summary>
        static readonly string[] Keys = { "Position60", "SimTraf60", "Params70", "Preview60" };

        (string dir, Dictionary<string, string> env, string regTool) FreshRegistry()
        {
            // The regtool is compiled into the same folder, and HOME is the only variable set for
            // both programs.
            string dir = MonoPrograms.NewTempDir();
            dirs.Add(dir);
            string home = Path.Combine(dir, "home");
            Directory.CreateDirectory(home);
            var env = new Dictionary<string, string> { ["HOME"] = home };
            return (dir, env, MonoPrograms.RegTool(dir));
        }

        static HashSet<string> Read(string dir, Dictionary<string, string> env, string regTool)
        {
            var args = new List<string> { regTool, "get" };
            args.AddRange(Keys.Select(k => @"synchro12.ini\" + k));
            // Lines are trimmed to drop carriage returns, blanks are removed, and the result is a
            // set, so order does not matter. A missing key shows up as a "missing" line that no
            // expected set contains.
            return MonoPrograms.Run("mono", args, dir, env).Split('\n').Select(l => l.Trim()).Where(l => l != "").ToHashSet();
        }

        static void RunReset(string dir, Dictionary<string, string> env)
        {
            // OutputDir fails the test if ResetRegistry is not built for this configuration.
            string exe = Path.Combine(MonoPrograms.OutputDir("ResetRegistry"), "ResetRegistry.exe");
            string output = MonoPrograms.Run("mono", new[] { exe }, dir, env);
            // A successful reset prints nothing to standard output.
            Assert.Equal("", output.Trim());
        }

        [Fact]
        public void Reset_WritesTheFourWindowPositionsIntoAFreshRegistry()
        {
            var (dir, env, regTool) = FreshRegistry();
            RunReset(dir, env);

            // Four keys × five values gives 20 lines. Set equality also rules out any extra value.
            var expected = Keys.SelectMany(k => new[] { "X=0", "Y=0", "H=500", "W=650", "State=0" }
                .Select(v => @"synchro12.ini\" + k + "|" + v)).ToHashSet();
            Assert.Equal(expected, Read(dir, env, regTool));
        }

        [Fact]
        public void Reset_OverwritesASavedPositionAndKeepsTheKeysOtherValues()
        {
            var (dir, env, regTool) = FreshRegistry();
            // Both values are written before the reset, under the same key the reset writes.
            MonoPrograms.Run("mono", new[] { regTool, "set", @"synchro12.ini\Position60", "X", "812" }, dir, env);
            MonoPrograms.Run("mono", new[] { regTool, "set", @"synchro12.ini\Position60", "Docked", "1" }, dir, env);
            RunReset(dir, env);

            var values = Read(dir, env, regTool);
            Assert.Contains(@"synchro12.ini\Position60|X=0", values);
            // Docked survives, so the reset overwrites its own values without deleting the key.
            Assert.Contains(@"synchro12.ini\Position60|Docked=1", values);
            Assert.Contains(@"synchro12.ini\Preview60|W=650", values);
        }
    }
}
