using System;
using SharpDX.Direct2D1;

namespace SynchroStudio.Graphics
{
    // The vehicles of one colour in a map frame (VehicleGeometryCache): a Direct2D path geometry and the open sink that
    // collects the vehicles' polygons until Draw closes it and fills the geometry with the colour's brush. Winding
    // fill, so that overlapping vehicles stay filled.
    public sealed class GeometryAndContext : IDisposable
    {
        public PathGeometry StreamGeometry { get; private set; }
        public GeometrySink StreamContext { get; private set; }

        public GeometryAndContext(Factory factory)
        {
            StreamGeometry = new PathGeometry(factory);
            StreamContext = StreamGeometry.Open();
            StreamContext.SetFillMode(FillMode.Winding);
        }

        /// <summary>
        /// The sink is disposed before the geometry it was opened from. Nulling both makes a second
        /// Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            StreamContext?.Dispose();
            StreamContext = null;
            StreamGeometry?.Dispose();
            StreamGeometry = null;
        }
    }
}
