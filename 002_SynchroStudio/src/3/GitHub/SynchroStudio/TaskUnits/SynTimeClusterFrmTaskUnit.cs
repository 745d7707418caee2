using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Grid;
using SynchroStudio.Core.SupportClasses;
using SynchroStudio.Properties;
using SynchroStudio.Synchro.Core;
using SynchroStudio.Synchro.Core.GridExtension;
using SynchroStudio.Synchro.Core.UnitSystem;
using SynchroStudio.Views;
using SynchroStudioCore.Common.Services;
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
using SynchroStudioCore.Common.UnitSystem;
using SynchroStudio.Core.Converters;
using SynchroStudio.Synchro.Drawing;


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
