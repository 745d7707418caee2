/*
 * Checks that the shapelib wrapper in ShpAPI129Unit writes a polyline shapefile and reads it back
 * unchanged. WritePolyline copies the vertices into unmanaged buffers and fills a ShpObject that
 * points at them. It then lets SHPComputeExtents set the bounding box and writes one record
 * through SHPCreate and SHPWriteObject. The test reopens the file, reads the file info and record
 * 0, and copies the vertices out of native memory before releasing the shape and the handle. It
 * then compares the count, shape type, extents and coordinates with what was written.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SynchroStudioCore.Synchro.Structs;
using Xunit;

namespace SynchroStudioTests.Maps
{
    public class ShapeLibTests
    {
        [Fact]
        public void ShapeLib_ReadsBackAPolylineAsTheGisImportDoes()
        {
            string folder = Path.Combine(Path.GetTempPath(), "synchro-shp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A base name with no extension; shapelib derives the .shp and .shx files from it.
            string file = Path.Combine(folder, "roads");
            double[] xs = { 10.5, 20.0, 35.25 };
            double[] ys = { -4.0, 8.5, 3.0 };
            try
            {
                WritePolyline(file, xs, ys);

                IntPtr hSHP = ShpAPI129Unit.SHPOpen(file, "rb");
                Assert.NotEqual(IntPtr.Zero, hSHP);
                int numEnts = 0, shapeType = 0;
                // The bounds arrays hold X, Y, Z and M, which is why they have four entries each.
                double[] lower = new double[4], upper = new double[4];
                ShpAPI129Unit.SHPGetInfo(hSHP, ref numEnts, ref shapeType, lower, upper);
                IntPtr hShape = ShpAPI129Unit.SHPReadObject(hSHP, 0);
                // Only the struct is copied; padfX and padfY still point into memory owned by
                // hShape, so they are copied out before SHPDestroyObject frees it.
                ShpObject shape = Marshal.PtrToStructure<ShpObject>(hShape);
                double[] readX = new double[shape.nVertices], readY = new double[shape.nVertices];
                Marshal.Copy(shape.padfX, readX, 0, readX.Length);
                Marshal.Copy(shape.padfY, readY, 0, readY.Length);
                ShpAPI129Unit.SHPDestroyObject(hShape);
                ShpAPI129Unit.SHPClose(hSHP);

                Assert.Equal(1, numEnts);
                Assert.Equal(ShpAPI129Unit.SHPT_ARC, shapeType);
                // Minimum x is 10.5 and minimum y is -4.0, from different vertices; the maxima
                // 35.25 and 8.5 are also taken per axis.
                Assert.Equal(new[] { 10.5, -4.0 }, new[] { lower[0], lower[1] });
                Assert.Equal(new[] { 35.25, 8.5 }, new[] { upper[0], upper[1] });
                Assert.Equal(xs, readX);
                Assert.Equal(ys, readY);
            }
            finally
            {
                // Removes the folder with every file shapelib created in it.
                Directory.Delete(folder, true);
            }
        }

        private static void WritePolyline(string file, double[] xs, double[] ys)
        {
            // A single int for the part-start array: the one part begins at vertex 0.
            IntPtr partStart = Marshal.AllocHGlobal(sizeof(int));
            IntPtr x = Marshal.AllocHGlobal(sizeof(double) * xs.Length);
            IntPtr y = Marshal.AllocHGlobal(sizeof(double) * ys.Length);
            // shapelib reads Z and M of every vertex (as its own SHPCreateObject fills them): zeros here
            IntPtr zm = Marshal.AllocHGlobal(sizeof(double) * xs.Length);
            try
            {
                Marshal.WriteInt32(partStart, 0);
                Marshal.Copy(xs, 0, x, xs.Length);
                Marshal.Copy(ys, 0, y, ys.Length);
                Marshal.Copy(new double[xs.Length], 0, zm, xs.Length);
                // A shape ID of -1 marks the object as a new record.
                ShpObject shape = new ShpObject
                {
                    nSHPType = ShpAPI129Unit.SHPT_ARC, nShapeId = -1, nParts = 1, panPartStart = partStart,
                    nVertices = xs.Length, padfX = x, padfY = y, padfZ = zm, padfM = zm
                };
                // Fills the shape's bounding box from its vertices; SHPGetInfo later reports these
                // as the file's extents.
                ShpAPI129Unit.SHPComputeExtents(ref shape);
                IntPtr hSHP = ShpAPI129Unit.SHPCreate(file, ShpAPI129Unit.SHPT_ARC);
                Assert.NotEqual(IntPtr.Zero, hSHP);
                // Writing at -1 appends a record, and the returned 0 is the new record's index.
                Assert.Equal(0, ShpAPI129Unit.SHPWriteObject(hSHP, -1, ref shape));
                ShpAPI129Unit.SHPClose(hSHP);
            }
            finally
            {
                // Freed in finally so the buffers are released even if an assertion above throws.
                Marshal.FreeHGlobal(partStart);
                Marshal.FreeHGlobal(x);
                Marshal.FreeHGlobal(y);
                Marshal.FreeHGlobal(zm);
            }
        }
    }
}
