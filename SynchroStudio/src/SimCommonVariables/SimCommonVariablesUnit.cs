using System;
using System.Windows;
using System.Windows.Controls;

namespace SimCommonVariables
{
    /// <summary>
    /// Process-wide mutable state with no locking; every thread and window sees the same values.
    /// </summary>
    public class SimCommonVariablesUnit
    {
        /// <summary>
        /// This represents the license level that the user will get during this run of the software.
        /// </summary>
        public static CommonEnumerations.eAppVersion gAppVersion { get; set; } = CommonEnumerations.eAppVersion.vrRegular;

        // Used on templates in grids so that the other template knows that
        // one is on mouse down.
        public static Control pressedBtn { get; set; } = new Control();

        /// <summary>
        /// Starts at 0 and pairs with pressedBtn.
        /// </summary>
        public static UInt64 pressedTime { get; set; } = 0;

        /// <summary>
        /// If they receive an error on their map visualization then don't throw up an error endlessly.
        /// </summary>
        public static Boolean gl_errors { get; set; } = false;

        /// <summary>
        /// The process ID of this Synchro process.
        /// </summary>
        public static uint gProcID { get; set; } = 0;
    }
}
