using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

// The constants of the time-space window and its flow patterns (used by SynTimeSpaceFrm and TPathList).
namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        // the rows (intersections) one time-space diagram shows: an arterial of up to 100 nodes each way
        public const int MAX_TIME_SPACE_ROWS = 201;

        // the height (pixels) of an intersection's timing bar in the time-space diagram
        public const int CycleHeight = 16;

        // how far the flow patterns are followed upstream (links), and how many cycles an arrival pattern is
        // carried through before it is taken as settled
        public const int SIM_MAX_ITER = 8;
    }
}

namespace SynchroStudioCore.Models.V12.Core
{
    public static partial class NetworkUnitUnit
    {
        // the actuated percentile each time-space flow percentile (eTSPercent: 10th, 30th, 50th, 70th, 90th, max)
        // draws the greens of
        public static readonly SIM_ActuatedPercentile[] TC_PERCENT_TO_PERCENTILE =
        {
            SIM_ActuatedPercentile.SIM_10_TH_PERCENTILE, SIM_ActuatedPercentile.SIM_30_TH_PERCENTILE,
            SIM_ActuatedPercentile.SIM_50_TH_PERCENTILE, SIM_ActuatedPercentile.SIM_70_TH_PERCENTILE,
            SIM_ActuatedPercentile.SIM_90_TH_PERCENTILE, SIM_ActuatedPercentile.SIM_100_TH_PERCENTILE
        };
    }
}

namespace SynchroStudio.Graphics
{
    public static partial class GraphicsConstants
    {
        // the space (pixels) above the first row of the time-space window's name, delay and diagram boxes
        public const int TimeSpaceNameBoxPadding = 4;
    }
}

namespace SynchroStudio.Common.SupportClasses
{
    public static partial class External
    {
        // a screen point (Win32 POINT)
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            /// <summary>
            /// sequential layout, X then Y: the order the Win32 POINT has, so the fields must not
            /// be reordered
            /// </summary>
            public int X;
            public int Y;
        }
    }

    public static partial class DesktopExternal
    {
        // the mouse cursor's place on the screen (the time-space window reads it when Ctrl is pressed or released)
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out External.POINT lpPoint);
    }
}
