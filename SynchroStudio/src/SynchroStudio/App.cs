using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using log4net;

namespace SynchroStudio
{
    /// <summary>
    /// The studio's WPF application: the program log (App.log) and the cursors that the windows load
    /// from the program's resources (App.CustomCursors, indexed by CommonConstants.CR_*).
    /// The start (Main) is in App.Start.cs.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// One logger for the whole program, named after the App type.
        /// </summary>
        public static readonly ILog log = LogManager.GetLogger(typeof(App));

        /// <summary>
        /// Starts empty, so a lookup by a CR_* key finds nothing until a cursor has been added.
        /// </summary>
        public static Dictionary<int, Cursor> CustomCursors { get; } = new Dictionary<int, Cursor>();
    }
}
