using System.Globalization;
using System.Windows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views
{
    // The map window's Transform Map dialog (the map's transform tool shows it with the point clicked): it asks for the
    // coordinates the point should have (feet, or meters with one decimal on a metric network, whose units are
    // decimeters) and moves the network there.
    public class SynTransformMapFrm
    {
        /// <summary>
        /// Limit for both entered coordinates, in the network's stored units; entries beyond
        /// ±100000000 are clamped by GetLong and then rejected below.
        /// </summary>
        private const int MAX_COORD = 100000000;

        public bool Show(SynNetwork net, DependencyObject owner, ref PointInfo pt)
        {
            Window window = Window.GetWindow(owner) ?? Application.Current?.MainWindow;
            int decimals = net.mIsMetric ? 1 : 0;
            string unit = net.mIsMetric ? "m" : "ft";
            string x = GrapHelpUnitUnit.formatDecL(pt.x, decimals);
            string y = GrapHelpUnitUnit.formatDecL(pt.y, decimals);
            // Cancelling either prompt returns false with pt and the network untouched; the Y
            // prompt is not shown if X is cancelled.
            if (!window.InputQuery("Transform Map", "New X coordinate (" + unit + ") of the point clicked", ref x, false)
                || !window.InputQuery("Transform Map", "New Y coordinate (" + unit + ") of the point clicked", ref y, false))
            {
                return false;
            }
            var target = new PointInfo
            {
                x = GrapHelpUnitUnit.GetLong(x, decimals, -MAX_COORD, MAX_COORD, out bool xClamped),
                y = GrapHelpUnitUnit.GetLong(y, decimals, -MAX_COORD, MAX_COORD, out bool yClamped),
                z = pt.z
            };
            // A clamped value, or text that does not parse as an invariant-culture number, aborts
            // the whole move rather than moving to a partial target.
            if (xClamped || yClamped || !double.TryParse(x, NumberStyles.Number, CultureInfo.InvariantCulture, out _)
                || !double.TryParse(y, NumberStyles.Number, CultureInfo.InvariantCulture, out _))
            {
                return false;
            }
            net.TransformNetwork(pt, target);
            // pt is written only after the transform, so the caller gets the clicked point's new
            // position; z is carried over unchanged.
            pt = target;
            return true;
        }
    }
}
