/*
 * Provides a Panel that hosts one DrawingVisual as its only visual and logical child. The Visual
 * property setter detaches the previous visual and attaches the new one, and the two overrides
 * report that single child to WPF's visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
    public class DrawingVisualCanvas : Panel
    {
        public static readonly DependencyProperty VisualProperty = DependencyProperty.Register(
            "Visual", typeof(DrawingVisual), typeof(DrawingVisualCanvas));

        public DrawingVisual Visual
        {
            get { return (DrawingVisual)GetValue(VisualProperty); }
            // Child registration happens only in this CLR setter. The dependency property is
            // registered without a change callback.
            set
            {
                if (Visual != null)
                {
                    RemoveVisualChild(Visual);
                    RemoveLogicalChild(Visual);
                }
                SetValue(VisualProperty, value);
                if (Visual != null)
                {
                    AddVisualChild(Visual);
                    AddLogicalChild(Visual);
                }
            }
        }
        protected override int VisualChildrenCount
        {
            // The panel reports exactly one child when a visual is set and none otherwise.
            get { return Visual != null ? 1 : 0; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // index is not checked. WPF asks for index 0 only when the count is 1.
            return Visual;
        }
    }
}
