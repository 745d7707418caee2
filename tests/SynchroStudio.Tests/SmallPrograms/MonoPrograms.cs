using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace SynchroStudioTests.SmallPrograms
{
    /// <summary>Finds the net48 programs that the solution builds and runs them under Mono, as the README says.</summary>
    internal static class MonoPrograms
    {
        public static readonly TimeSpan Limit = TimeSpan.FromSeconds(60);

        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                // Walks up from the test binaries to the folder holding SynchroStudio.sln.
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "SynchroStudio.sln")))
                    dir = dir.Parent;
                Assert.True(dir != null, "SynchroStudio.sln not found above " + AppContext.BaseDirectory);
                return dir.FullName;
            }
        }

        /// <summary>The program's output folder in the configuration that this test assembly was built in.</summary>
        public static string OutputDir(string projectFolder)
        {
            // Test output sits in bin/<configuration>/<framework>/, so the parent's name is the
            // configuration. BaseDirectory ends in a separator, and without the trim Parent would
            // be the framework folder.
            string configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            string dir = Path.Combine(RepoRoot, projectFolder, "bin", configuration, "net48");
            Assert.True(Directory.Exists(dir), "not built: " + dir);
            return dir;
        }

        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "synchro-smallprogs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Process Start(string fileName, IEnumerable<string> args, string workDir, IDictionary<string, string> env)
        {
            var psi = new ProcessStartInfo(fileName)
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // ArgumentList passes each argument as is, so paths with spaces and backslash registry
            // keys arrive whole.
            foreach (var a in args) psi.ArgumentList.Add(a);
            // These entries override the inherited environment. A new HOME is how callers give
            // mono its own registry.
            foreach (var e in env) psi.Environment[e.Key] = e.Value;
            try
            {
                return Process.Start(psi);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // A Win32Exception from Process.Start is reported as the program being absent.
                throw new InvalidOperationException(fileName + " is not installed (.ci/run installs it): " + ex.Message, ex);
            }
        }

        /// <summary>Runs a program to its end within <see cref="Limit"/>; returns its standard output.</summary>
        public static string Run(string fileName, IEnumerable<string> args, string workDir, IDictionary<string, string> env)
        {
            using var p = Start(fileName, args, workDir, env);
            // Both streams are read asynchronously before the wait. A child filling one pipe while
            // the other is read synchronously could block forever.
            var stdout = p.StandardOutput.ReadToEndAsync();
            var stderr = p.StandardError.ReadToEndAsync();
            if (!p.WaitForExit((int)Limit.TotalMilliseconds))
            {
                // Kill(true) ends the whole tree, including a mono child under xvfb-run.
                p.Kill(true);
                Assert.Fail(fileName + " did not end within " + Limit);
            }
            // After the timed wait succeeds, this parameterless wait also lets the redirected
            // output finish draining.
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, fileName + " " + string.Join(" ", args) + " exited " + p.ExitCode + ": " + stdout.Result + stderr.Result);
            return stdout.Result;
        }

        /// <summary>Compiles a small C# program for Mono with mcs (mono-devel) into dir; returns the exe's path.</summary>
        public static string CompileTool(string dir, string name, string source)
        {
            string cs = Path.Combine(dir, name + ".cs"), exe = Path.Combine(dir, name + ".exe");
            File.WriteAllText(cs, source);
            Run("mcs", new[] { "-out:" + exe, cs }, dir, new Dictionary<string, string>());
            return exe;
        }

        // Reads and writes HKCU through Microsoft.Win32.Registry under Mono, the calls ResetRegistry itself makes.
        const string RegToolSource = @"
using System;
using Microsoft.Win32;
class RegTool
{
    static void Main(string[] a)
    {
        if (a[0] == ""set"") { Registry.CurrentUser.CreateSubKey(a[1]).SetValue(a[2], a[3]); return; }
        for (int i = 1; i < a.Length; i++)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(a[i]);
            if (key == null) { Console.WriteLine(a[i] + "" missing""); continue; }
            foreach (string name in key.GetValueNames()) Console.WriteLine(a[i] + ""|"" + name + ""="" + key.GetValue(name));
        }
    }
}";

        /// <summary>regtool.exe: `mono regtool.exe get KEY...` prints KEY|name=value lines, `set KEY NAME VALUE` writes a string.</summary>
        public static string RegTool(string dir) => CompileTool(dir, "regtool", RegToolSource);
    }
}
