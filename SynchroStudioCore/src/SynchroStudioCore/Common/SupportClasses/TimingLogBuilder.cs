using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    // The lines of the timing log, the record of what changed the signal timings (used by the main window, which
    // logs each offset optimization): one builder for the program.
    public class TimingLogBuilder
    {
        /// <summary>
        /// The one builder, made on first use of the class; the private constructor stops any other
        /// being made.
        /// </summary>
        public static TimingLogBuilder Instance { get; } = new TimingLogBuilder();

        private TimingLogBuilder()
        {
        }

        /// <summary>The line that records an intersection offset optimization, with its time.</summary>
        public string AddOffsetOptimization()
        {
            return Line("Intersection offsets optimized");
        }

        private static string Line(string action)
        {
            // Local time on the 24-hour clock, to the second, with no time zone.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + action;
        }
    }
}
