/*
 * Supplies fixed row positions as public integer constants, which other code reads through the
 * type name without creating an instance. The class keeps no fields, and its constructor does
 * nothing, so each value lives only in its constant. C# copies const values into calling code when
 * that code compiles, so a changed number reaches other assemblies only after they are rebuilt.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common;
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
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.Keyboard;
using SynchroStudioCore.Models.V12.Core.Controls.Manipulators.LaneChannelization;
using SynchroStudioCore.Models.V12.Core.TIMs.Enums;

namespace SynchroStudio.Synchro.Views.HCM6TH
{
    public class HCM6thBicycleFormUnit
    {
        #region - Cross Street Row Indices -
        /// <summary>
        /// Row position 3. The five constants here use the distinct values 3, 5, 6, 7 and 8, so no
        /// two of them name the same row.
        /// </summary>
        public const int RowCrossStreetWidthIndex = 3;
        #endregion
        #region - Through Lane Row Indices -
        public const int RowThroughLaneWidthIndex = 5;
        #endregion
        #region - Bicycle Lane Row Indices -
        public const int RowBicycleLaneWidthIndex = 6;
        #endregion
        #region - Striped Parking Row Indices -
        public const int RowStripedParkingWidthIndex = 7;

        #endregion
        #region - Paved Shoulder Row Indices -
        public const int RowPavedShoulderWidthIndex = 8;
        #endregion
        #region - Constructor -
        /// <summary>
        /// Empty parameterless constructor; an instance carries no data and has no effect on the
        /// constants.
        /// </summary>
        public HCM6thBicycleFormUnit()
        {
        }
        #endregion
    }
}
