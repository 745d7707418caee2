using System;
using System.Reflection;

namespace SynchroStudioCore.Common.SupportClasses
{
    // The program's version as the main window shows it, vMajor.Minor.Build.SubBuild: the version of the
    // running program's assembly.
    public static class ApplicationVersion
    {
        /// <summary>
        /// GetEntryAssembly returns null when no managed entry point exists, so the fallback is
        /// this assembly. A missing version reads as 0.0.
        /// </summary>
        private static Version Version => (Assembly.GetEntryAssembly() ?? typeof(ApplicationVersion).Assembly).GetName().Version ?? new Version(0, 0);

        public static int MajorVersion => Version.Major;
        public static int MinorVersion => Version.Minor;
        /// <summary>
        /// Build and Revision are -1 when undefined (as in Version(0, 0)), so they are clamped to
        /// 0. That case shows as v0.0.0.0.
        /// </summary>
        public static int BuildVersion => Math.Max(Version.Build, 0);
        public static int SubBuildVersion => Math.Max(Version.Revision, 0);
    }
}
