using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Common.UI.Components
{
    // The gap between two groups of buttons in a window's tool bar.
    public class ButtonSpacing : Control
    {
        static ButtonSpacing()
        {
            WidthProperty.OverrideMetadata(typeof(ButtonSpacing), new FrameworkPropertyMetadata(8.0));
            FocusableProperty.OverrideMetadata(typeof(ButtonSpacing), new FrameworkPropertyMetadata(false));
        }
    }
}
