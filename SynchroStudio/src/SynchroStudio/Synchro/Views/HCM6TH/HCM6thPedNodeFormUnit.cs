/*
 * Exposes a single row position as a public constant next to an empty constructor. The class keeps
 * no instance state, so callers read the value through the type name and never need an instance.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Core.Controls.BridgesAndTunnels;
using SynchroStudioCore.Models.V12.Core.Controls.Common;
using SynchroStudioCore.Models.V12.Core.Controls.Converters;
using SynchroStudioCore.Models.V12.Core.Controls.TextBlockControls;
using SynchroStudioCore.Models.V12.Core.TIMs;
using SynchroStudioCore.Models.V12.Core.TIMs.BridgesAndTunnels;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.UserPreferences;
using SynchroStudioCore.Vistro;
using static SynchroStudioCore.Common.SupportClasses.KeyTimeTrafSig;
using static SynchroStudioCore.Models.V12.Core.GemxDocProps;
using static SynchroStudioPresentation.Diagram.Shapes.MarkerShape;
using static System.Net.Mime.MediaTypeNames;
using DrawingPoint = System.Windows.Point;
using MarkerShape = SynchroStudioCore.Models.V12.Core.TIMs.MarkerShape;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common;
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.Keyboard;
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.LaneChannelization;
using SynchroStudioCore.Models.V12.Core.TIMs.Enums;
using SynchroStudioPresentation.Diagram.Shapes;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    public class HCM6thPedNodeFormUnit
    {
        #region - Path Calculator Row Indices -
        /// <summary>
        /// Row position 6. As a const, its value is copied into calling code at compile time, so a
        /// change here needs those callers rebuilt.
        /// </summary>
        public const int RowPedSpeedIndex = 6;
        #endregion
        #region - Constructor -
        /// <summary>
        /// Does nothing; instances hold no data.
        /// </summary>
        public HCM6thPedNodeFormUnit()
        {
        }
        #endregion
    }
}
