using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Grid;
// using SynchroStudio.Core.SupportClasses; (a namespace declared nowhere)
// using SynchroStudio.Properties; (a namespace declared nowhere)
// using SynchroStudio.Synchro.Core; (a namespace declared nowhere)
// using SynchroStudio.Synchro.Core.GridExtension; (a namespace declared nowhere)
// using SynchroStudio.Synchro.Core.UnitSystem; (a namespace declared nowhere)
// using SynchroStudio.Views; (a namespace declared nowhere)
// using SynchroStudioCore.Common.Services; (a namespace declared nowhere)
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
// using SynchroStudioCore.Common.UnitSystem; (a namespace declared nowhere)
// using SynchroStudio.Core.Converters; (a namespace declared nowhere)
// using SynchroStudio.Synchro.Drawing; (a namespace declared nowhere)


namespace SynchroStudio.Synchro.Views
{
    public class SynTimeClusterFrmUnit
    {
        #region Constructor

        public SynTimeClusterFrmUnit()
        {
                  
        }

        #endregion

        #region Public Data Members

        public static readonly PointInfo zeroPt;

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
