/*
 * Helpers for walking the WPF visual tree. They go upward to the hosting window or to the nearest
 * ancestor of a given type, and downward to enumerate descendants. A further helper converts a
 * point to screen coordinates divided by the DPI scale. The downward walks are lazy recursive
 * iterators, so the tree is read only as the caller enumerates the results.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace SynchroStudio.Presentation.PresentationUtilities
{
    public static class VisualExtensions
    {

        public static Window GetParentForm(this Visual element)
        {
            // Returns null when the visual is not hosted in an HwndSource or when its root visual
            // is not a Window.
            return (PresentationSource.FromVisual(element) as HwndSource)?.RootVisual as Window;
        }

        // Alternative Solution:
        // http://stackoverflow.com/a/1759529/2973485
        public static T FindParent<T>(this Visual element) where T : Visual
        {
            var parent = VisualTreeHelper.GetParent(element);

            if (parent == null)
                return null;

            var parentT = parent as T;

            // Recursing on the parent means the nearest matching ancestor wins, and null comes
            // back once the root is passed.
            if (parentT == null)
                parentT = ((Visual)parent).FindParent<T>();

            return parentT;
        }

        public static IEnumerable<DependencyObject> FindInputElements(DependencyObject parent)
        {
            if (parent == null)
                yield break;

            // Post-order walk that includes the start element: a panel holding two buttons yields
            // the first button's subtree, then the second button's subtree, then the panel itself.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                foreach (var grandChild in FindInputElements(child))
                    yield return grandChild;
            }

            yield return parent;
        }

        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); ++i)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    // Pre-order walk that excludes depObj itself; a matching child is yielded and
                    // its own children are still searched.
                    if (child != null && child is T)
                        yield return (T)child;
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }

        public static Point DPIPointToScreen(this Visual visual, Point point, DpiScale dpi)
        {
            point = visual.PointToScreen(point);
            // PointToScreen gives device pixels, and dividing by the scale turns them into
            // device-independent units; for example, 300 at a scale of 1.5 becomes 200.
            point.X /= dpi.DpiScaleX;
            point.Y /= dpi.DpiScaleY;
            return point;
        }
    }
}
