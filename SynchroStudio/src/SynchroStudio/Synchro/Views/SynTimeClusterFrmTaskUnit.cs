using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Grid;
// using SynchroStudio.Core.SupportClasses; (no such namespace)
// using SynchroStudio.Properties; (no such namespace)
// using SynchroStudio.Synchro.Core; (no such namespace)
// using SynchroStudio.Synchro.Core.GridExtension; (no such namespace)
// using SynchroStudio.Synchro.Core.UnitSystem; (no such namespace)
// using SynchroStudio.Views; (no such namespace)
// using SynchroStudioCore.Common.Services; (no such namespace)
using System.Printing;
using System.Windows;
using SynchroStudioCore.Common.SupportClasses;
using static SynchroStudioCore.Common.SupportClasses.PointInfo;
using Point = System.Windows.Point;
using SynchroStudioCore.Common;
using SynchroStudio.Synchro.Views;
using System.Windows.Threading;
using Application = System.Windows.Application;
using System.Dynamic;
using LayerProperties = DevExpress.Xpf.Docking.LayerProperties;
// using SynchroStudioCore.Common.UnitSystem; (no such namespace)
// using SynchroStudio.Core.Converters; (no such namespace)
// using SynchroStudio.Synchro.Drawing; (no such namespace)


namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Static data shared by the cluster views. Nothing here depends on an instance, so the empty
    /// constructor sets nothing.
    /// </summary>
    public class SynTimeClusterFrmUnit
    {
        #region Constructor

        public SynTimeClusterFrmUnit()
        {
                  
        }

        #endregion

        #region Public Data Members

        /// <summary>
        /// Declared readonly with no initializer, so it keeps its type's default value for the life
        /// of the program.
        /// </summary>
        public static readonly PointInfo zeroPt;

        /// <summary>
        /// Seven colors. Readonly fixes only the array reference, not its elements. An index into
        /// this table must stay within 0..6.
        /// </summary>
        public static readonly SynchroColor[] pastels = new[]
            {
                new SynchroColor(255, 140, 106, 19),
                new SynchroColor(255, 25, 110, 250),
                new SynchroColor(255, 0, 141, 167),
                new SynchroColor(255, 106, 15, 239),
                new SynchroColor(255, 7, 141, 106),
                new SynchroColor(255, 178, 86, 25),
                new SynchroColor(255, 216, 49, 132)
            };

        #endregion
    }
}
