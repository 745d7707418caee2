/*
 * Defines shared read-only WPF colors. The grid row and effect colors come from the standard
 * Colors palette, and the three signal colors are built from integer values through
 * ColorExtensions.IntToColor.
 */
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Common.Constants;

public static class ColorConstants
{
    public static readonly Color GRID_ODD_ROW_COLOR = Colors.White;
    public static readonly Color EFFECT1_COLOR = Colors.Blue;
    public static readonly Color EFFECT2_COLOR = Colors.Red;
    public static readonly Color EFFECT3_COLOR = Colors.Green;

    /// <summary>
    /// The signal colors are made from packed integers, so the way each integer maps to color
    /// channels is set by IntToColor, not here.
    /// </summary>
    public static readonly Color SIGNAL_GREEN_COLOR = ColorExtensions.IntToColor(0x59B200);
    public static readonly Color SIGNAL_YELLOW_COLOR = ColorExtensions.IntToColor(0x0DACFE);
    public static readonly Color SIGNAL_RED_COLOR = ColorExtensions.IntToColor(0x0014B2);
}
