/*
 * Lists the states a window can be in: shown, minimized, maximized or hidden.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace ExternalAppUnit
{
    public enum TAppWindowState {
        awsShown,
        awsMinimized,
        awsMaximized,
        awsHidden
    }
}
