/*
 * Groups six row positions as public integer constants alongside an empty constructor, so callers
 * read them through the type name and nothing depends on an instance or on call order. The values
 * are distinct, so no two constants name the same row.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SynchroStudio.Synchro.Models;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Core.Controls.BridgesAndTunnels;
using SynchroStudioCore.Models.V12.Core.Controls.Common;
using SynchroStudioCore.Models.V12.Core.Controls.Converters;
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.Keyboard;
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.LaneChannelization;
using SynchroStudioCore.Models.V12.Core.Controls.TextBlockControls;
using SynchroStudioCore.Models.V12.Core.TIMs;
using SynchroStudioCore.Models.V12.Core.TIMs.BridgesAndTunnels;
using SynchroStudioCore.Models.V12.Core.TIMs.Enums;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.UserPreferences;
using SynchroStudioCore.Vistro;
using static SynchroStudioCore.Common.SupportClasses.KeyTimeTrafSig;
using static SynchroStudioCore.Models.V12.Core.GemxDocProps;
using static SynchroStudioPresentation.Diagram.Shapes.MarkerShape;
using DrawingPoint = System.Windows.Point;
using MarkerShape = SynchroStudioCore.Models.V12.Core.TIMs.MarkerShape;
using SynchroStudioCore.Common;
using static System.Net.Mime.MediaTypeNames;
using static System.Collections.Specialized.BitVector32;
using Newtonsoft.Json.Serialization;
using static System.Security.Policy.ApplicationTrust;
using SynchroStudioCore.Models.V12.Core.TIMs.Roundabout;
using SynchroStudioPresentation.Diagram.Shapes;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    public class HCM6thRoundaboutNodeFormUnit
    {
        #region  - Form Row Indices -
        /// <summary>
        /// The coordinate rows sit at 2, 3 and 4 in X, Y, Z order; changing one without the others
        /// can make two constants share a row.
        /// </summary>
        public const int RowXCoordinateIndex = 2;
        public const int RowYCoordinateIndex = 3;
        public const int RowZCoordinateIndex = 4;
        /// <summary>
        /// The two radius rows sit at 11 and 12, and no constant in this class uses 13.
        /// </summary>
        public const int RowInRadiusIndex = 11;
        public const int RowOutRadiusIndex = 12;
        /// <summary>
        /// Row 14, compiled into each caller as a const.
        /// </summary>
        public const int RowSpeedIndex = 14;

        #endregion
        #region - Constructors -
        /// <summary>
        /// Empty, because the constants need no instance.
        /// </summary>
        public HCM6thRoundaboutNodeFormUnit() { }
        #endregion
    }
}
